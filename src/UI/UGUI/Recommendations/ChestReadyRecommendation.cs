/*
 * A recommendation that becomes showable whenever the chests controller reports a time chest ready
 * to open.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "ChestReadyRecommendation", menuName = "Configs/UI/Recommendations/ChestReadyRecommendation")]
    public class ChestReadyRecommendation : RecommendationBase<ChestReadyRecommendationDetails> {
        /// <summary>
        /// No details are assigned here, so the base getter lazily creates a default
        /// ChestReadyRecommendationDetails.
        /// </summary>
        protected override bool TrySetRecomendationDetails() {
            return PlayFabChestsCtrl.IsAnyTimeChestReadyForOpen();
        }
    }
}
