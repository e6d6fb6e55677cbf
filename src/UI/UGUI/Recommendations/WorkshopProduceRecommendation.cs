/*
 * Recommends producing an item in the workshop when a slot is free, nothing is waiting for pickup
 * and the player can afford at least one available item. Every item priced in "MO" is checked
 * before any item priced in "GD", which selects the Chips or the Resources view option.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "WorkshopProduceRecommendation", menuName = "Configs/UI/Recommendations/WorkshopProduceRecommendation")]
    public class WorkshopProduceRecommendation : RecommendationBase<WorkshopProduceRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            if (PlayFabWorkshopCtrl.MaximumSlotsUsed()) {
                return false;
            }

            // Ready items are the case of WorkshopReadyItemsRecommendation, so the two never fire
            // together.
            if (PlayFabWorkshopCtrl.HasReadyItems()) {
                return false;
            }

            // E.g. an affordable "GD" item listed before an affordable "MO" item still yields
            // Chips, because this whole loop runs first.
            foreach (var itemKeyValue in PlayFabWorkshopCtrl.AvailableProducedItems) {
                if (itemKeyValue.Value.Currency == "MO") {
                    if (PlayFabUserInfoCtrl.ValidateCurrency(itemKeyValue.Value.Currency, itemKeyValue.Value.Price)) {
                        RecommendationDetails = new WorkshopProduceRecommendationDetails {
                            ShowOption = WorkshopShowOption.Chips
                        };
                        return true;
                    }
                }
            }

            foreach (var itemKeyValue in PlayFabWorkshopCtrl.AvailableProducedItems) {
                if (itemKeyValue.Value.Currency == "GD") {
                    if (PlayFabUserInfoCtrl.ValidateCurrency(itemKeyValue.Value.Currency, itemKeyValue.Value.Price)) {
                        RecommendationDetails = new WorkshopProduceRecommendationDetails {
                            ShowOption = WorkshopShowOption.Resources
                        };
                        return true;
                    }
                }
            }

            // Also reached when no item is affordable or only other currencies are listed.
            return false;
        }
    }
}
