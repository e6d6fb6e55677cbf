/*
 * A recommendation that is showable whenever the workshop controller reports items that are ready.
 * It relies on the lazily created default details.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "WorkshopReadyItemsRecommendation", menuName = "Configs/UI/Recommendations/WorkshopReadyItemsRecommendation")]
    public class WorkshopReadyItemsRecommendation : RecommendationBase<WorkshopReadyItemsRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            return PlayFabWorkshopCtrl.HasReadyItems();
        }
    }
}
