/*
 * Fixed texts for the workshop produce recommendation, plus the view option chosen by the
 * recommendation.
 */
namespace UI.UGUI.Recommendations {
    public class WorkshopProduceRecommendationDetails : IRecommendationDetails {
        public WorkshopShowOption ShowOption { get; set; }
        public string RecommendationLocalization => Localization.Get("workshop_craft_item_notification_message");
        public string ButtonLocalization => Localization.Get("workshop_produce");
        public string SpeedUpItemId => null;
    }
}
