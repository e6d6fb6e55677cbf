/*
 * Picks an item to recommend for upgrading from the list of minimal-price upgrades. It scans item
 * types in typesByPriority order and chooses at random among the items of the first type that has
 * any. The details carry the item's id, title-based message, type and, for unique items, the
 * linked character id.
 */
namespace UI.UGUI.Recommendations {
    using System.Collections.Generic;
    using System.Linq;
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "UpgradeItemRecommendation", menuName = "Configs/UI/Recommendations/UpgradeItemRecommendation")]
    public class UpgradeItemRecommendation : RecommendationBase<UpgradeItemRecommendationDetails> {
        /// <summary>
        /// Serialized, so the asset's inspector value replaces this default; the array order is the
        /// type priority.
        /// </summary>
        [SerializeField]
        private GameplayItemType[] typesByPriority = {
            GameplayItemType.GunType,
            GameplayItemType.AbilityType,
            GameplayItemType.TowerType,
            GameplayItemType.ReinforcementType
        };

        protected override bool TrySetRecomendationDetails() {
            List<UpgradeItemInfo> allUpgradeItemsWithMinimalPrice = PlayFabUpgradeCharacteristicsCtrl.GetAllUpgradeItemsWithMinimalPrice();

            foreach (GameplayItemType itemType in typesByPriority) {
                // E.g. with two ability items and one tower item and no guns: GunType matches
                // nothing, AbilityType matches 2, one of those two is picked, and TowerType is
                // never reached.
                UpgradeItemInfo[] itemsByType = allUpgradeItemsWithMinimalPrice.Where(item => item.IsCorrectItem(itemType)).ToArray();

                if (itemsByType.Length > 0) {
                    // The upper bound is exclusive, so every index of itemsByType can be chosen
                    // and none beyond it.
                    int randomIndex = Random.Range(0, itemsByType.Length);
                    UpgradeItemInfo upgradeItemInfo = itemsByType[randomIndex];
                    GameplayItemInfo gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(upgradeItemInfo.ItemId);
                    string recommendationLocalization = string.Format(Localization.Get("upgrade_item_start_upgrade_notification_message"),
                        gameplayItemInfo.GetItemTitle());
                    // Stays null for items that are not unique.
                    string newCharacterId = null;

                    if (UniqueItemsManager.IsUniqueItem(upgradeItemInfo.ItemId)) {
                        newCharacterId = UniqueItemsManager.GetCharacterIdByUniqueItem(upgradeItemInfo.ItemId);
                    }

                    RecommendationDetails = new UpgradeItemRecommendationDetails {
                        TargetItemId = upgradeItemInfo.ItemId,
                        RecommendationLocalization = recommendationLocalization,
                        GameplayItemType = gameplayItemInfo.itemType,
                        NewCharacterId = newCharacterId
                    };
                    return true;
                }
            }

            // Also reached when the minimal-price list is empty or holds none of the listed types.
            return false;
        }
    }
}
