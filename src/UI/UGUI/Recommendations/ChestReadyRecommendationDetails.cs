/*
 * Fixed texts for the chest-ready recommendation, with no speed-up item so only one button shows.
 */
namespace UI.UGUI.Recommendations {
    public class ChestReadyRecommendationDetails : IRecommendationDetails {
        public string RecommendationLocalization => Localization.Get("reward_chest_notification_message");
        public string ButtonLocalization => Localization.Get("daily_reward_claim");
        public string SpeedUpItemId => null;
    }
}
