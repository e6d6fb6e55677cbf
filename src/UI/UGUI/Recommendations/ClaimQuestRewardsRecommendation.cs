/*
 * Recommends claiming quest rewards once any quest in the backend quest info is finished. The
 * message names that quest's translated title.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "ClaimQuestRewardsRecommendation", menuName = "Configs/UI/Recommendations/ClaimQuestRewardsRecommendation")]
    public class ClaimQuestRewardsRecommendation : RecommendationBase<ClaimQuestRewardsRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            // Null-conditional chain: a missing controller, missing info or missing quest list all
            // mean nothing to recommend, not an exception.
            if (PlayFabQuestsCtrl.Instance?.InGameQuestsInfo?.quests == null) return false;
            // Stops at the first finished quest in list order, so with several finished quests
            // only the earliest one is named.
            foreach (var quest in PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests)
                if (quest.IsFinished()) {
                    RecommendationDetails = new ClaimQuestRewardsRecommendationDetails {
                        RecommendationLocalization = string.Format(Localization.Get("reward_quest_notification_message"),
                            Localization.Get(quest.translationTitle))
                    };
                    return true;
                }
            return false;
        }
    }
}
