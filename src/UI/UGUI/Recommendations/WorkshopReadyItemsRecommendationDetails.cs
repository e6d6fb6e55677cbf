/*
 * Fixed texts for the workshop ready-items recommendation, with no speed-up item and one button.
 */
namespace UI.UGUI.Recommendations {
    public class WorkshopReadyItemsRecommendationDetails : IRecommendationDetails {
        public string RecommendationLocalization => Localization.Get("workshop_item_crafted_notification_message");
        public string ButtonLocalization => Localization.Get("daily_reward_claim");
        public string SpeedUpItemId => null;
    }
}
