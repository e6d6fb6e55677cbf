/*
 * Drives one character's button in the character-switch panel. The panel first copies the image
 * material through InstantiateMaterial, then calls Initialize. Initialize stores the character id
 * and respawn aspect, sets the portrait and the free-rotation marker, and shows either the select
 * button or the grayscale revive block, depending on the seconds left to respawn. Update then
 * refreshes the rotation countdown, swaps the revive block back to the select button when respawn
 * time runs out, and refreshes the revive timer and cost. Clicks are handed back to the panel as a
 * switch or a paid revive.
 */
using Core.Helpers;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;

namespace Assets.Scripts.UI.UGUI.HUD
{
    public class SelectedCharacterElementButton : MonoBehaviour
    {
        [SerializeField]
        private GameObject freeCharacterObject;
        [SerializeField]
        private Text freeCharacterTimerText;
        [SerializeField]
        private GameObject selectButton;
        [SerializeField]
        private GameObject rewiveBlock;
        [SerializeField]
        private Button rewiveButton;
        [SerializeField]
        private Text reviweCharacterTimerText;
        [SerializeField]
        private Text reviweCharacterCostText;
        [SerializeField]
        private Image selfImage;
        private SwitchCharacterVisualControl visualControl;
        [SerializeField]
        private UserUnitRespawnControlConfig respawnConfig;
        [SerializeField]
        private GameObject pickedHeroFrame;

        private string CharacterId { get; set; }

        private float lastReviweTimeValue;
        private float lastFreeCharacterTimeValue;

        private UserUnitRespawnControlAspect UnitRespawnAspect { get; set; }

        /// <summary>
        /// Reads as zero when no respawn aspect was given, so the character then counts as ready to
        /// select.
        /// </summary>
        private float TimeToRespawn
        {
            get
            {
                return UnitRespawnAspect == null ? 0.0f : UnitRespawnAspect.GetSecondsToRespawnCharacter(CharacterId);
            }
        }

        public void Initialize(string characterId, Sprite characterSprite, UserUnitRespawnControlAspect unitRespawnAspect, SwitchCharacterVisualControl switchVisualControl, bool showPickedHeroFrame)
        {
            // The picked-hero frame appears only when the panel asks for it and this character is
            // the selected one.
            pickedHeroFrame.SetActive(showPickedHeroFrame && characterId == PlayFabEquipmentCtrl.SelectedCharacter);
            selfImage.sprite = characterSprite;
            // Grayscale is reset because buttons are reused and re-initialized each time the panel
            // activates.
            selfImage.material.SetFloat("_IsGrayscale", 0.0f);
            CharacterId = characterId;
            visualControl = switchVisualControl;
            UnitRespawnAspect = unitRespawnAspect;
            // Marks heroes that are playable only through the free rotation, not owned ones. The
            // marker is switched on or off here.
            if(PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterId) && !PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId))
            {
                freeCharacterObject.SetActive(true);
            }
            else
            {
                freeCharacterObject.SetActive(false);
            }

            // A character still waiting to respawn is grayed out and shows the revive block, whose
            // text is filled at once.
            if (TimeToRespawn > 0.0f)
            {
                selfImage.material.SetFloat("_IsGrayscale", 1.0f);
                selectButton.SetActive(false);
                rewiveBlock.SetActive(true);
                ProceedReviweBlock();
            }
            else
            {
                selectButton.SetActive(true);
                rewiveBlock.SetActive(false);
            }
        }

        private void Update()
        {
            WriteFreeCharactersBlock();
            ProceedSelectBlock();
            ProceedReviweBlock();
        }

        private void ProceedSelectBlock()
        {
            // Acts only while the select button is hidden, so it restores the normal state once,
            // when the respawn time reaches zero.
            if(!selectButton.activeSelf && TimeToRespawn <= 0.0f)
            {
                selectButton.SetActive(true);
                rewiveBlock.SetActive(false);
                selfImage.material.SetFloat("_IsGrayscale", 0.0f);
            }
        }

        public void InstantiateMaterial()
        {
            // Gives this button its own material copy, so setting the grayscale flag does not
            // change other images that share the original.
            Material newMaterial = Instantiate(selfImage.material);
            selfImage.material = newMaterial;
        }

        private void ProceedReviweBlock()
        {
            if (!rewiveBlock.activeSelf)
            {
                return;
            }

            // Texts are rewritten only when the respawn time moved more than half a second from
            // the last written value. For example, from 30.0, a value of 29.6 is skipped but 29.4
            // is written. A value of 75.3 shows as minutes 1 and seconds 15 through the helper.
            if (Mathf.Abs(lastReviweTimeValue - TimeToRespawn) > 0.5f)
            {
                lastReviweTimeValue = TimeToRespawn;
                reviweCharacterTimerText.text = string.Format("{0}:{1}", StringFormatHelper.IntOfTimeToString((int) (lastReviweTimeValue / 60.0f)), StringFormatHelper.IntOfTimeToString((int) lastReviweTimeValue % 60));
                var curRespawnCost = respawnConfig.CalculateRespawnCost(lastReviweTimeValue);
                // Reviving is allowed only when the cost is strictly below the "MO" balance; an
                // equal balance disables the button.
                rewiveButton.interactable = curRespawnCost < PlayFabUserInfoCtrl.GetCurrency("MO");
                reviweCharacterCostText.text = curRespawnCost.ToString();
            }
        }

        private void WriteFreeCharactersBlock()
        {
            if(freeCharacterObject.activeSelf && freeCharacterTimerText.gameObject.activeSelf)
            {
                var timeToSwitch = PlayFabHeroRotationCtrl.Instance.TimeToSwitchRotation - PlayFabCtrl.ServerTime;
                if(timeToSwitch.TotalSeconds < 0)
                {
                    // After the rotation switch time has passed, the timer text is hidden, and
                    // this code never shows it again.
                    freeCharacterTimerText.gameObject.SetActive(false);
                }
                else if (Mathf.Abs(lastFreeCharacterTimeValue - (float)timeToSwitch.TotalSeconds) > 0.5f)
                {
                    lastFreeCharacterTimeValue = (float)timeToSwitch.TotalSeconds;
                    freeCharacterTimerText.text = StringFormatHelper.TimeSpanForGay(timeToSwitch, false, 2u);
                }
            }
        }

        public void SelectCharacter()
        {
            visualControl.SwitchCharacter(CharacterId);
        }

        public void ReviweCharacterByMoney()
        {
            visualControl.BuyCharacter(CharacterId);
            // The amount taken is computed from the last written respawn time, so it matches the
            // cost the player saw. The balance is lowered locally after the revive request.
            PlayFabUserInfoCtrl.UpdateCurrency("MO", -respawnConfig.CalculateRespawnCost(lastReviweTimeValue));
        }
    }
}
