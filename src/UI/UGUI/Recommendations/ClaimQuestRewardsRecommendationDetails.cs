/*
 * Details for the quest reward recommendation; the message is set per quest by the recommendation.
 */
namespace UI.UGUI.Recommendations {
    public class ClaimQuestRewardsRecommendationDetails : IRecommendationDetails {
        public string RecommendationLocalization { get; set; }
        public string ButtonLocalization =>  Localization.Get("daily_reward_claim");
        public string SpeedUpItemId => null;
    }
}
