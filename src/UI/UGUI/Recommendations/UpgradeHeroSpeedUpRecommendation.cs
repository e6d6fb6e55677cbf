/*
 * Recommends speeding up the hero upgrade currently in progress, if the backend reports one. The
 * speed-up id is built from the characteristic name and the character id joined by an underscore,
 * and that makes the panel show its two-button layout.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "UpgradeHeroSpeedUpRecommendation", menuName = "Configs/UI/Recommendations/UpgradeHeroSpeedUpRecommendation")]
    public class UpgradeHeroSpeedUpRecommendation : RecommendationBase<UpgradeHeroSpeedUpRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            UpgradeCharacterInfo upgradeCharacterInfo = PlayFabUpgradeCharacteristicsCtrl.GetCurrentUpgradableCharacteristic();

            // A null result means no hero upgrade is running, so nothing is recommended.
            if (upgradeCharacterInfo != null) {
                string characterName = Localization.Get(GameplayItemInfo.GetCharacterNameKey(upgradeCharacterInfo.CharacterId));
                string recommendationLocalization = string.Format(Localization.Get("upgrade_character_speedup_notification_message"), characterName);
                RecommendationDetails = new UpgradeHeroSpeedUpRecommendationDetails {
                    UpgradeCharacterInfo = upgradeCharacterInfo,
                    RecommendationLocalization = recommendationLocalization,
                    SpeedUpItemId = upgradeCharacterInfo.CharcateristicsName + "_" + upgradeCharacterInfo.CharacterId
                };
                return true;
            }

            return false;
        }
    }
}
