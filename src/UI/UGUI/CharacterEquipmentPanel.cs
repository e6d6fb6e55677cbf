/*
 * Keeps the character equipment panel in step with EquipmentManager. It reads the chosen map,
 * towers, abilities, weapons and reinforcement back from EquipmentSlotsController, adds the
 * manager's talents, consumables and clothes to build an Equipment, and passes it to
 * EquipmentManager.SetNewEquipments. Slots are refilled on enable and on character or
 * character-list changes: unique slots at once, and common slots once unlockable data has arrived,
 * which may happen later in a coroutine. Closing the list also calls EquipmentManager.Save, and a
 * progress indicator blocks character changes while that save runs. A static instance set in Awake
 * backs the static helpers.
 */
using System.Collections;
using Core;
using Core.GameLogic.Guns;
using Core.Shared;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CharacterEquipmentPanel : MonoBehaviour
    {
        public SelectEquipment equip;
        public EquipmentSlotsController equipmentSlots;

        public GameObject equipmentListPanel;

        public GameObject InProgressIndicator;
        public GameObject noWeaponWarning;
        public Text levelLabel;
        public Text mapNameLabel;

        /// <summary>
        /// Equipment mode is remembered in OnDisable and restored at the end of OnEnable, after the
        /// refresh that runs with the mode forced off.
        /// </summary>
        private bool SavedEquipMode;
        /// <summary>
        /// Set to the last panel to run Awake; IsEquipPanelEnabled returns false while it is null,
        /// and HideEquipmentPanel relies on it being set.
        /// </summary>
        private static CharacterEquipmentPanel instance;

        /// <summary>
        /// Handle of a pending DelayedFillCommonSlots run, kept so that OnLogOut can stop it.
        /// </summary>
        private Coroutine fillSlotsCoroutine;

        public static bool IsEquipPanelEnabled()
        {
            return instance?.equipmentListPanel != null && instance.equipmentListPanel.activeSelf;
        }

        public static void HideEquipmentPanel()
        {
            instance.ClickBack();
        }

        /// <summary>
        /// Registers the panel state with UIPanelsHandler first, then toggles the list and
        /// equipment mode; opening also clears the progress state and hides the friends overlay,
        /// the no-weapon warning and the pick-weapons hint.
        /// </summary>
        public void EnableEquipmentList(bool value)
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Equipment, value);
            if (value)
            {
                SetInProgressState(false);
                equip.EquipmentMode = true;
                equipmentListPanel.gameObject.SetActive(true);
                
                FriendsOverlayPanel.Show = false;
                
                noWeaponWarning.SetActive(false);
                equip.PickYourWeaponsHintObject.SetActive(false);
            }
            else
            {
                equipmentListPanel.gameObject.SetActive(false);
                equip.EquipmentMode = false;
            }
        }

        public void OnChangeCharacter(string newCharacter, CharacterState state)
        {
            // Selecting the character that is already active does nothing, so its slots are not
            // cleared and refilled.
            if (newCharacter == EquipmentManager.SelectedCharacterId)
            {
                return;
            }
            //save current character slots to memory
            Equipment equipment = new Equipment(EquipmentManager.SelectedCharacterId,
                                               equipmentSlots.GetSelectedMap(),
                                               equipmentSlots.GetSelectedTowers(),
                                               equipmentSlots.GetSelectedAbilities(),
                                               equipmentSlots.GetSelectedWeapons(),
                                               equipmentSlots.GetSelectedReinforcement(),
                                               EquipmentManager.Talents,
                                               EquipmentManager.TalentsLevels,
                                               EquipmentManager.ConsumableItems,
                                               EquipmentManager.Clothes);
            // The slots are stored under the old id before SelectedCharacterId changes; swapping
            // these two steps would file the old character's slots under the new character.
            EquipmentManager.SetNewEquipments(equipment);

            EquipmentManager.SelectedCharacterId = newCharacter;
            // The first two ClearSlots flags are false here, while SafelyUpdateEquipment passes
            // all true, so only part of the slots are emptied before FillSlots.
            equipmentSlots.ClearSlots(false, false, true, true, true);
            FillSlots();
        }

        public void RedrawSlots(Equipment equip)
        {
            // The parameter shadows the SelectEquipment field, so this.equip refers to the field;
            // nothing is redrawn while that field is unset.
            if (this.equip == null)
            {
                return;
            }

            // Slot contents come from the given Equipment, but the character id comes from
            // PlayFabEquipmentCtrl.SelectedCharacter.
            Equipment equipment = new Equipment(   PlayFabEquipmentCtrl.SelectedCharacter,
                                            equip.map, equip.towers, equip.abilities, equip.guns,
                                            equip.reinforcement, equip.talents, equip.talentsLevels,
                                            equip.consumableItems, equip.clothes);
            EquipmentManager.SetNewEquipments(equipment);
            equipmentSlots.ClearSlots(false, false, true, true, true);
            FillSlots();
        }

        /// <summary>
        /// Copies the current slots into EquipmentManager without calling Save, then clears the
        /// markers for new and newly unlocked items.
        /// </summary>
        private void SaveEquipmentInternal()
        {
            Equipment equipment = new Equipment(   EquipmentManager.SelectedCharacterId,
                                            equipmentSlots.GetSelectedMap(), equipmentSlots.GetSelectedTowers(), equipmentSlots.GetSelectedAbilities(), equipmentSlots.GetSelectedWeapons(),
                                            equipmentSlots.GetSelectedReinforcement(),
                                            EquipmentManager.Talents, EquipmentManager.TalentsLevels,
                                            EquipmentManager.ConsumableItems,
                                            EquipmentManager.Clothes);
            EquipmentManager.SetNewEquipments(equipment);
            NewItemsCtrl.ClearNewItems();
            NewItemsCtrl.ClearNewUnlockedItems();
        }

        public void ClickBack()
        {
            // The steps run in this order: take a snapshot, hide the list, show the progress state
            // (which blocks character changes), then start Save; OnEquipmentSaved restores the
            // match buttons, the tournament and chests buttons and the friends overlay, and clears
            // the progress state.
            Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSuitableTutorial();
            // store char
            Equipment equipment = new Equipment(   EquipmentManager.SelectedCharacterId,
                                            equipmentSlots.GetSelectedMap(), equipmentSlots.GetSelectedTowers(), equipmentSlots.GetSelectedAbilities(), equipmentSlots.GetSelectedWeapons(),
                                            equipmentSlots.GetSelectedReinforcement(),
                                            EquipmentManager.Talents, EquipmentManager.TalentsLevels,
                                            EquipmentManager.ConsumableItems,
                                            EquipmentManager.Clothes
                                    );
            EquipmentManager.SetNewEquipments(equipment);

            EnableEquipmentList(false);
            SetInProgressState(true);

            // Runs when EquipmentManager.Save reports back; the result flag is not checked, so the
            // match UI comes back in either case.
            void OnEquipmentSaved(bool result)
            {
                MatchGamePanel.MatchLayerActive = true;
                MatchGamePanel.MatchButtonsActive = true;

                MatchGamePanel mpg = WindowManager.GetWindow<MatchGamePanel>();
                mpg.tournamentButton.gameObject.SetActive(true);
                SetInProgressState(false);
                
                FriendsOverlayPanel.Show = true;

                WindowManager.GetWindow<MatchPanelChestsUIHandler>().ShowChestsButton(true);

                UpdeLabelAndWarnings();
            }
            EquipmentManager.Save(OnEquipmentSaved);
            
            NewItemsCtrl.ClearNewItems();
            NewItemsCtrl.ClearNewUnlockedItems();
            equip.ResetScaleAnchors();

            // The warning is refreshed at once from the current slots, and again inside
            // OnEquipmentSaved.
            UpdeLabelAndWarnings();
        }

        private void SetInProgressState(bool value)
        {
            InProgressIndicator.SetActive(value);
            // CharactersPanel.CannotChangeCharacters follows the indicator, so character switching
            // is blocked while the indicator shows.
            CharactersPanel.CannotChangeCharacters = value;
        }

        public void OnClicToArmory()
        {
            // ClickBack stores and saves the equipment before the Armory panel is pushed.
            ClickBack();
            WindowManager.PushPanel(PanelType.ArmoryPanel, true, OnCalibratingShowed);
        }

        private void OnCalibratingShowed(GameObject panel)
        {
            // Null is passed on when the weapons selector is not an EquipmentSelectorGrid.
            string selectedButton = null;
            if (equip.weaponsSelector is EquipmentSelectorGrid weaponSelector)
            {
                selectedButton = weaponSelector.SelectedButton;
            }
            WindowManager.GetWindow<ArmoryPanel>().ShowCalibratingLayer(selectedButton);
        }

        public void OnClicToArmoryUpgrades()
        {
            ClickBack();
            WindowManager.PushPanel(PanelType.ArmoryPanel, true, OnUpgradesShowed);
        }

        private void OnUpgradesShowed(GameObject panel)
        {
            string selectedButton = null;
            if (equip.weaponsSelector is EquipmentSelectorGrid weaponSelector)
            {
                selectedButton = weaponSelector.SelectedButton;
            }
            WindowManager.GetWindow<ArmoryPanel>().ShowUpgradeLayer(selectedButton);
        }

        /// <summary>
        /// Only the no-weapon warning is updated here; it shows when the selected weapons are null
        /// or empty.
        /// </summary>
        private void UpdeLabelAndWarnings()
        {
            if (equipmentSlots.GetSelectedWeapons() == null || equipmentSlots.GetSelectedWeapons().Length == 0)
            {
                noWeaponWarning.SetActive(true);
            }
            else
            {
                noWeaponWarning.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds every slot from scratch; any exception is logged with its message and full text
        /// and then swallowed, so OnEnable and the character-list event handler carry on.
        /// </summary>
        private void SafelyUpdateEquipment()
        {
            try
            {
                // With no selected character, nothing is cleared or filled.
                if (string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId))
                {
                    return;
                }

                equipmentSlots.ClearSlots(true, true, true, true, true);
                equipmentSlots.AddToSlots(EquipmentManager.SelectedCharacterId, false);
                FillSlots();
            }
            catch (System.Exception e)
            {
                Core.Debug.LogError($"{e.Message} // {e}");
                return;
            }
        }

        /// <summary>
        /// Unique slots fill at once; common slots wait for the unlockable player data if it has
        /// not arrived yet.
        /// </summary>
        private void FillSlots()
        {
            equipmentSlots.FillUniqueSlots();
            if (UnlockableItemsManager.PlayerUnlockableDataReceived)
            {
                FillCommonSlots();
            }
            else
            {
                fillSlotsCoroutine = CoroutinesHelper.StartCoroutine(DelayedFillCommonSlots());
            }
        }

        private void FillCommonSlots()
        {
            equipmentSlots.AddToSlots(EquipmentManager.SelectedMapId, false);
            equipmentSlots.AddToSlots(EquipmentManager.Abilities);
            equipmentSlots.AddToSlots(EquipmentManager.GunClasses);
            equipmentSlots.AddToSlots(EquipmentManager.Towers);
            equipmentSlots.AddToSlots(EquipmentManager.Reinforcement);
            // Writes the slots that were just filled back into EquipmentManager.
            SaveEquipmentInternal();
        }

        private IEnumerator DelayedFillCommonSlots()
        {
            // Checks once per frame until the data flag turns true.
            while (!UnlockableItemsManager.PlayerUnlockableDataReceived)
            {
                yield return null;
            }

            Core.Debug.Log($"We received unlockable player data");

            // While either of these tutorials is running, the common slots are left unfilled.
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons) ||
                TutorialManager.IsTutorialInProgress(TutorialType.TutorialReinforcementsAndTowers))
            {
                yield break;
            }
            FillCommonSlots();
        }

        /// <summary>
        /// These subscriptions are removed in OnDestroy, not in OnDisable, so the panel still
        /// handles character changes while it is inactive.
        /// </summary>
        private void Awake()
        {
            instance = this;
            SetInProgressState(false);
            PlayFabCharacterCtrl.onChangeAvailableCharacters += SafelyUpdateEquipment;
            CharactersPanel.OnCharacterChanged += OnChangeCharacter;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        /// <summary>
        /// Stops a common-slot fill that is still waiting, so it cannot fill slots after logout.
        /// </summary>
        private void OnLogOut()
        {
            if (fillSlotsCoroutine != null)
            {
                CoroutinesHelper.StopCoroutine(fillSlotsCoroutine);
                fillSlotsCoroutine = null;
            }
        }

        private void OnDestroy()
        {
            PlayFabCharacterCtrl.onChangeAvailableCharacters -= SafelyUpdateEquipment;
            CharactersPanel.OnCharacterChanged -= OnChangeCharacter;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        /// <summary>
        /// Equipment mode is forced off during the refresh and then restored from SavedEquipMode.
        /// </summary>
        private void OnEnable()
        {
            equip.EquipmentMode = false;
            SafelyUpdateEquipment();
            UpdeLabelAndWarnings();
            equip.EquipmentMode = SavedEquipMode;
        }

        /// <summary>
        /// On disable, the panel stores the current mode and writes the current slots into
        /// EquipmentManager.
        /// </summary>
        private void OnDisable()
        {
            SavedEquipMode = equip.EquipmentMode;
            SaveEquipmentInternal();
        }
    }
}
