/*
 * Recommends speeding up the item upgrade currently in progress. The item id serves as both the
 * target and the speed-up id, so the panel shows two buttons with the ads button configured for
 * that item. A null or empty id from the backend means nothing is recommended.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "UpgradeItemSpeedUpRecommendation", menuName =
        "Configs/UI/Recommendations/UpgradeItemSpeedUpRecommendation")]
    public class UpgradeItemSpeedUpRecommendation : RecommendationBase<UpgradeItemSpeedUpRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            string currentUpgradableItemId = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId();

            if (string.IsNullOrEmpty(currentUpgradableItemId)) {
                return false;
            }

            string itemId = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableItemId();
            var gameplayItemInfo = UnlockableItemsManager.GetGameplayItemInfo(itemId);
            // Set only when the item is unique, to the character it belongs to.
            string newCharacterId = null;

            if (UniqueItemsManager.IsUniqueItem(itemId)) {
                newCharacterId = UniqueItemsManager.GetCharacterIdByUniqueItem(itemId);
            }

            string recommendationLocalization = string.Format(Localization.Get("upgrade_item_speedup_notification_message"),
                gameplayItemInfo.GetItemTitle());
            // SpeedUpItemId reuses the item id as it stands, unlike the hero variant, which
            // composes its own id.
            RecommendationDetails = new UpgradeItemSpeedUpRecommendationDetails {
                TargetItemId = itemId,
                RecommendationLocalization = recommendationLocalization,
                GameplayItemType = gameplayItemInfo.itemType,
                NewCharacterId = newCharacterId,
                SpeedUpItemId = itemId
            };
            return true;
        }
    }
}
