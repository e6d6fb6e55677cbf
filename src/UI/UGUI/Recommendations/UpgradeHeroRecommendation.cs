/*
 * Recommends starting a hero upgrade. For each available character it asks for a random upgradable
 * characteristic, collects the non-null results and picks one of them at random. The message names
 * the chosen character through its localized name key.
 */
namespace UI.UGUI.Recommendations {
    using System.Collections.Generic;
    using SolleTia.BackEnd;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "UpgradeHeroRecommendation", menuName = "Configs/UI/Recommendations/UpgradeHeroRecommendation")]
    public class UpgradeHeroRecommendation : RecommendationBase<UpgradeHeroRecommendationDetails> {
        protected override bool TrySetRecomendationDetails() {
            var list = new List<UpgradeCharacterInfo>();

            foreach (var character in PlayFabCharacterCtrl.AvaileableCharacters) {
                UpgradeCharacterInfo upgradeCharacterInfo = PlayFabUpgradeCharacteristicsCtrl.GetRandomUpgradableCharacteristic(character);
                // Characters with nothing to upgrade return null and are left out of the
                // candidates.
                if (upgradeCharacterInfo != null) list.Add(upgradeCharacterInfo);
            }

            if (list.Count > 0) {
                // The integer Random.Range excludes its upper bound, so the index is 0 to Count -
                // 1; e.g. with 3 candidates it is 0, 1 or 2.
                int randomIndex = Random.Range(0, list.Count);
                var upgradeCharacterInfo = list[randomIndex];
                string characterName = Localization.Get(GameplayItemInfo.GetCharacterNameKey(upgradeCharacterInfo.CharacterId));
                RecommendationDetails = new UpgradeHeroRecommendationDetails {
                    UpgradeCharacterInfo = upgradeCharacterInfo,
                    RecommendationLocalization = string.Format(Localization.Get("upgrade_character_start_upgrade_notification_message"), characterName)
                };
                return true;
            }

            // An empty candidate list means no character can be upgraded, so the recommendation is
            // not showable.
            return false;
        }
    }
}
