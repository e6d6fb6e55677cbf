/*
 * Drives one row of the character upgrade screen for a single named characteristic. SetElement
 * takes the characteristic's current state and the selected character. It configures the increase
 * and decrease buttons and feeds the stats line with the minimum, current, next and maximum values
 * read from the upgrade controller. The increase, decrease and info actions forward to the
 * CharacterUpgradeBlock window. The info texts are built once from the serialized descriptions and
 * passed to its UpgradeInfoBlock.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeCharacteristicsElement : MonoBehaviour
    {
        [UsedImplicitly, SerializeField] private string characteristicsName;
        [UsedImplicitly, SerializeField] private IncreaseCharacteristicsButton increaseCharacteristicsButton;
        [SerializeField, UsedImplicitly] private Button decreaseButton;
        [SerializeField, UsedImplicitly] private string characteristicLocalization;
        [SerializeField, UsedImplicitly] private Transform infoBlockTransform;
        [UsedImplicitly, SerializeField] private Transform infoPipeTransform;
        [SerializeField, UsedImplicitly] private AdditionalDescription[] additionalDescriptions;
        [UsedImplicitly, SerializeField] private UpgradeStatsLineController upgradeStatsLineController;
        
        
        private string[] descriptions;

        private bool isDescriptionsRegenerated;

        /// <summary>
        /// Set only by SetElement. SetDecreaseButtonState and ShowInfo read it, so they need
        /// SetElement to have run first.
        /// </summary>
        private CharacteristicsValue CurrentCharacteristics { get; set; }

        public string CharacteristicName
        {
            get
            {
                return characteristicsName;
            }
        }

        public void SetElement(CharacteristicsValue characteristics, string selectedCharacter, bool tutorialLock = false)
        {
            CurrentCharacteristics = characteristics;
            SetDecreaseButtonState();
            increaseCharacteristicsButton.Set(selectedCharacter, characteristicsName, characteristics, tutorialLock);
          
            var statsCosts = ChipsUpgradeSystem.ChipsCharacteristicsCosts;
            // The last valid level is the size of the cost table minus one. With five costs,
            // maxLevel is 4, and a current level of 4 clamps the next level to 4 as well.
            var maxLevel = statsCosts.Count - 1;
            var selectedLevel = CurrentCharacteristics.GetCurrentLevel();

            int nextLevelIndex = Mathf.Clamp(CurrentCharacteristics.GetCurrentLevel() + 1, 0, maxLevel);
            // All four values are rounded to whole numbers before they reach the stats line.
            var minValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetMinCharacteristicValue(selectedCharacter, characteristicsName));
            var curValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName, -1));           
            var nextValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName, nextLevelIndex));
            var maxValue = Mathf.RoundToInt(PlayFabUpgradeCharacteristicsCtrl.GetCharacteristicValue(selectedCharacter, characteristicsName, maxLevel));
            upgradeStatsLineController.SetLine(minValue, maxValue, curValue, nextValue, selectedLevel, maxLevel);
        }
        
        public void SetDecreaseButtonState()
        {
            // The decrease button appears only when at least one level is learned (level above -1)
            // and no upgrade is still running. An upgrade whose activation time has passed counts
            // as done.
            var showDecreaseButton = CurrentCharacteristics.GetCurrentLevel() > -1 &&
                                      (!CurrentCharacteristics.IsUnderUpgrade || CurrentCharacteristics.TimeToActivate < PlayFabCtrl.ServerTime);
            decreaseButton.gameObject.SetActive(showDecreaseButton);
        }

        public void IncreaseCharacteristics()
        {
            // Records a tutorial event before forwarding the request to the upgrade window.
            TutorialEventsCtrl.SetEvent("CharacterUpgradeUsed", true);
            WindowManager.GetWindow<CharacterUpgradeBlock>().IncreaseCharacteristic(characteristicsName, string.Empty);
        }

        [UsedImplicitly]
        public void DecreaseCharacteristics()
        {
            WindowManager.GetWindow<CharacterUpgradeBlock>().DecreaseCharacteristic(characteristicsName);
        }

        public void ShowInfo()
        {
            TutorialEventsCtrl.SetEvent("CharacterUpgradeViewInfo", true);       
            // Descriptions are built on first use and reused afterwards. Once
            // RegenerateDescriptions has run, with any array, ShowInfo no longer rebuilds them.
            if (!isDescriptionsRegenerated)
            {
                RegenerateDescriptions(additionalDescriptions);
            }
            WindowManager.GetWindow<CharacterUpgradeBlock>().UpgradeInfoBlock.Activate(CurrentCharacteristics.GetCurrentLevel(), descriptions, characteristicLocalization, infoBlockTransform, infoPipeTransform);
        }

        public void RegenerateDescriptions(AdditionalDescription[] additionalDescriptions)
        {
            // One combined text per entry of the given array, each built by the helper from that
            // entry's index.
            descriptions = new string[additionalDescriptions.Length];
            for (var index = 0; index < descriptions.Length; index++)
            {
                descriptions[index] = UpgradesDescriptionHelper.CombineAdditionalDescriptions(additionalDescriptions, index);
            }
            isDescriptionsRegenerated = true;
        }
    }

    /// <summary>
    /// Serialized pair of string arrays that UpgradesDescriptionHelper combines into one
    /// description per entry.
    /// </summary>
    [System.Serializable]
    public class AdditionalDescription
    {
        public string[] additionalDescriptions;
        public string[] characteristicsValues;
    }
}
