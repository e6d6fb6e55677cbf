/*
 * Switches the picked-slots view between categories. Each ScrollTo method sets SelectedCategory,
 * shows or hides the abilities and common panels through PanelHider, and calls
 * AnimateToSelectedCategory, which sets the matching Animator bool. UpdateCrosses then rebuilds
 * one cross object for each slot of the shown category and decides which category button can
 * receive clicks. Slot lists and the equipment mode are read from child components each time they
 * are used.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class EquipmentAnimator : MonoBehaviour
    {
        /// <summary>
        /// These values double as Animator bool parameter names; AnimateToSelectedCategory resets
        /// them all before setting the selected one.
        /// </summary>
        public const string SLOTS_HIDE = "hide";
        public const string SLOTS_ABILITIES = "abilities";
        public const string SLOTS_COMMON = "common";
        public const string SLOTS_CHARACTERS = "characters";
        public const string SLOTS_MAP = "maps";

        [SerializeField] GameObject abilitiesPanel;
        [SerializeField] GameObject commonPanel;

        [SerializeField] GameObject contentAbilitiesPanel;
        [SerializeField] GameObject contentCommonPanel;

        [SerializeField] Animator pickedSlotsAnimator;
        [SerializeField] GameObject slotCrossPrefab;

        [SerializeField] Graphic abilitiesButton;
        [SerializeField] Graphic commonButton;

        /// <summary>
        /// Crosses made by the most recent UpdateCrosses call; each call destroys them before
        /// making new ones.
        /// </summary>
        private GameObject[] slotCrosses;

        public string SelectedCategory { get; private set; }

        /// <summary>
        /// Looked up with GetComponentInChildren on every read, so these need SelectEquipment and
        /// EquipmentSlotsController components among the children.
        /// </summary>
        bool equipmentMode => GetComponentInChildren<SelectEquipment>().EquipmentMode;
        List<EquipmentSlot> abilitySlots => GetComponentInChildren<EquipmentSlotsController>().abilitySlots;
        List<EquipmentSlot> commonSlots => GetComponentInChildren<EquipmentSlotsController>().commonSlots;

        /// <summary>
        /// Returns false and changes nothing when maps are already selected or equipment mode is
        /// off; both panels are hidden for maps.
        /// </summary>
        public bool ScrollToMaps()
        {
            if (SelectedCategory == SLOTS_MAP || !equipmentMode)
            {
                return false;
            }

            SelectedCategory = SLOTS_MAP;
            abilitiesPanel.GetComponent<PanelHider>().Show(false);
            commonPanel.GetComponent<PanelHider>().Show(false);

            AnimateToSelectedCategory();

            return true;
        }

        /// <summary>
        /// Follows the same rules as ScrollToMaps, for the characters category.
        /// </summary>
        public bool ScrollToCharacters()
        {
            if (SelectedCategory == SLOTS_CHARACTERS || !equipmentMode)
            {
                return false;
            }

            SelectedCategory = SLOTS_CHARACTERS;
            abilitiesPanel.GetComponent<PanelHider>().Show(false);
            commonPanel.GetComponent<PanelHider>().Show(false);

            AnimateToSelectedCategory();

            return true;
        }

        /// <summary>
        /// The tutorial switch and the activation of contentAbilitiesPanel happen before the
        /// checks, so they run even when the method returns false.
        /// </summary>
        public bool ScrollToAbility()
        {
            DynamicTutorialsController.Instance.StopAllTutorials();

            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                DynamicTutorialType.UpgradeSkillTutorial,
                DynamicTutorialStepType.PressUpgradeOnAbilities);

            contentAbilitiesPanel.gameObject.SetActive(true);

            if (SelectedCategory == SLOTS_ABILITIES || !equipmentMode)
            {
                return false;
            }

            SelectedCategory = SLOTS_ABILITIES;
            // Only the abilities panel is shown.
            abilitiesPanel.GetComponent<PanelHider>().Show(true);
            commonPanel.GetComponent<PanelHider>().Show(false);

            AnimateToSelectedCategory();

            return true;
        }

        /// <summary>
        /// Mirrors ScrollToAbility for the common slots and the weapon upgrade tutorial.
        /// </summary>
        public bool ScrollToCommon()
        {
            DynamicTutorialsController.Instance.StopAllTutorials();

            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(
                DynamicTutorialType.UpgradeWeaponTutorial,
                DynamicTutorialStepType.PressUpgradeOnWeapons);

            contentCommonPanel.gameObject.SetActive(true);


            if (SelectedCategory == SLOTS_COMMON || !equipmentMode)
            {
                return false;
            }

            SelectedCategory = SLOTS_COMMON;
            abilitiesPanel.GetComponent<PanelHider>().Show(false);
            commonPanel.GetComponent<PanelHider>().Show(true);

            AnimateToSelectedCategory();

            return true;
        }

        public void ResetScaleAnchors() {
            // Skips the equipment-mode check; sets "hide" as the animator bool, which is cleared
            // when another category is selected.
            SelectedCategory = SLOTS_HIDE;
            AnimateToSelectedCategory();
        }

        /// <summary>
        /// All five bools are cleared first, so only the selected category stays true; for example,
        /// moving from abilities to common leaves only "common" set.
        /// </summary>
        private void AnimateToSelectedCategory()
        {
            pickedSlotsAnimator.SetBool(SLOTS_HIDE, false);
            pickedSlotsAnimator.SetBool(SLOTS_ABILITIES, false);
            pickedSlotsAnimator.SetBool(SLOTS_COMMON, false);
            pickedSlotsAnimator.SetBool(SLOTS_CHARACTERS, false);
            pickedSlotsAnimator.SetBool(SLOTS_MAP, false);
            pickedSlotsAnimator.SetBool(SelectedCategory, true);

            UpdateCrosses();
        }

        public void UpdateCrosses()
        {
            if (slotCrosses != null)
            {
                foreach (GameObject slotCross in slotCrosses)
                {
                    // Old crosses are destroyed before the category is checked, so switching to
                    // hide, maps or characters leaves no crosses.
                    Destroy(slotCross);
                }
            }
            
            switch (SelectedCategory)
            {
                case SLOTS_HIDE:
                case SLOTS_MAP:
                case SLOTS_CHARACTERS:
                    {
                        // Both category buttons take clicks when no slot category is shown.
                        UpdateButtonsRaycasts(abilitiesButtonRaycast: true, commonButtonRaycast: true);
                        break;
                    }
                case SLOTS_ABILITIES:
                    {
                        // The button for the shown category stops receiving raycasts, so only the
                        // other category button reacts to clicks.
                        UpdateButtonsRaycasts(abilitiesButtonRaycast: false, commonButtonRaycast: true);
                        slotCrosses = new GameObject[abilitySlots.Count];
                        for (int i = 0; i < slotCrosses.Length; i++)
                        {
                            // Each cross is added as a child of the slot's slot object and stored
                            // on the slot as Cross.
                            slotCrosses[i] = UIHelper.AddChild(abilitySlots[i].slot, slotCrossPrefab);
                            abilitySlots[i].Cross = slotCrosses[i];
                            // The cross is visible only on a slot that is filled and not
                            // forbidden; an empty slot, or a filled but forbidden one, gets a
                            // hidden cross.
                            abilitySlots[i].Cross.SetActive(abilitySlots[i].Filled && !abilitySlots[i].IsSlotForbidden);
                        }
                        break;
                    }
                case SLOTS_COMMON:
                    {
                        UpdateButtonsRaycasts(abilitiesButtonRaycast: true, commonButtonRaycast: false);
                        slotCrosses = new GameObject[commonSlots.Count];
                        for (int i = 0; i < slotCrosses.Length; i++)
                        {
                            slotCrosses[i] = UIHelper.AddChild(commonSlots[i].slot, slotCrossPrefab);
                            commonSlots[i].Cross = slotCrosses[i];
                            commonSlots[i].Cross.SetActive(commonSlots[i].Filled && !commonSlots[i].IsSlotForbidden);
                        }
                        break;
                    }
                // Any other value destroys the old crosses but leaves the button raycasts
                // unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// With raycastTarget false, the Graphic ignores pointer events.
        /// </summary>
        private void UpdateButtonsRaycasts(bool abilitiesButtonRaycast, bool commonButtonRaycast)
        {
            abilitiesButton.raycastTarget = abilitiesButtonRaycast;
            commonButton.raycastTarget = commonButtonRaycast;
        }
    }
}
