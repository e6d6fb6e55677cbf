/*
 * Drives the armory screen's view of one gun: a weapon preview, a name label, range or melee
 * slider icons, the perk rows, the perk description text and the level-requirement panel. Two
 * fields are shared state. _gun is the gun shown. _upgradeItemId is a pending upgrade that
 * ShowGunInstance reapplies through SetUpgrade. Awake calls SetUpgrade(null), which creates an
 * empty gun model so the perk rows can draw before any real gun is set. UpdateGunInstance reloads
 * the current gun from inventory by id.
 */
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using Shared.Models;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace UI.UGUI
{
    public class ArmoryPanelVisualCtrl : MonoBehaviour
    {
        private const string AnimationUpgradeParam = "upgrade";
        private const string AnimationSellAndUpgradeParam = "sellUpgrade";
        private const string AnimationCalibrateParam = "calibrate";

        public CraftMachineScreensPanel screensPanel;
        public ArmoryPanelPerksVisualCtrl perksVisualCtrl;
        public Text perkDescriptionText;
        public Button calibrateButton;
        public Button upgradeButton;
        public GameObject progressionSprite;
        [SerializeField] private GameObject buyButton;
        public Text yourGunText;
        public Text requiresLevelText;
        public GameObject requiresLevelPanel;

        public GameObject weaponSpritePos;
        public GameObject[] sliderIconsRange;
        public GameObject[] sliderIconsMeele;

        string _upgradeItemId;
        InGameGunModel _gun;

        [SerializeField]
        GameObject gunsTransformObject;
        GameObject lastGunObject;

        [UsedImplicitly]
        void Awake()
        {
            SetUpgrade(null);
        }

        public void ShowBasicCalibrationInfo()
        {
        }

        public void ShowBasicUpgradesInfo()
        {

        }

        /// <summary>
        /// With a selected upgrade, fills the localized template from the item's short description
        /// and its perk duration. With none, a generic localized label is shown.
        /// </summary>
        public void ShowUpgradeDescription(GunUpgradeUIHandler selectedUpgrade)
        {
            string description;
            if (selectedUpgrade != null)
            {
                var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(selectedUpgrade.ItemId);
                var itemInfo = new PlayFabItemInfoParcer.ItemInfo(catalogItem);

                // Takes the text after the last space, so "Damage +10%" yields "+10%". With no
                // space, LastIndexOf gives -1 and the whole string is used.
                var currentValueStart = itemInfo.DescriptionShort.LastIndexOf(" ", System.StringComparison.Ordinal) + 1;

                // The perk duration divided by 3600 becomes the second format argument.
                var time = GunUpgradeUIHandler.GetPerkDuration(selectedUpgrade.ItemId) / 3600;

                description = System.String.Format(Localization.Get("tutorial_expendable_perks_insert"),
                    itemInfo.DescriptionShort.Substring(currentValueStart), time);

                // Newlines in the formatted template are removed so the text stays on one line.
                description = description.Replace("\n", string.Empty);
            }
            else
            {
                description = Localization.Get("craft_screen_upgrade_perk_label");
            }

            perkDescriptionText.text = description;
        }

        public void ShowUpgradeDescription(string text)
        {
            perkDescriptionText.text = text;
        }

        public void ShowWeaponDescription(InGameGunModel gun)
        {
            // The key comes from the lowercased prototype, so "AK" gives
            // "craft_screen_your_ak_label".
            var gunNameLabel = "craft_screen_your_" + gun.Prototype.ToLower() + "_label";
            yourGunText.text = Localization.Get(gunNameLabel);




            // Destroys the earlier preview so only one weapon is shown under gunsTransformObject.
            if (lastGunObject != null)
            {
                Destroy(lastGunObject);
            }


            var gunButtonPrefab = GameButtonPrefabs.WeaponIdToButton(gun.Prototype);
            var go = UIHelper.AddChild(gunsTransformObject, gunButtonPrefab);
            var gunScript = go.GetComponent<WeaponUIHandler>();
            gunScript.DontShowLevelAndTimer = true;
            gunScript.Refresh();
            lastGunObject = go;
            gunScript.ShowPerks(false);
        }

        public void SetUpgrade(string upgradeItemId, bool hidePerksPanel = false)
        {
            _upgradeItemId = upgradeItemId;

            // Hiding the panel leaves the perk rows as they were; only the shown branch rebuilds
            // them.
            if (hidePerksPanel)
            {
                perksVisualCtrl.HidePerksPanel();
            }
            else
            {
                perksVisualCtrl.ShowPerksPanel();

                // Lazily creates a blank model so ShowPerks always gets a gun, including on the
                // Awake call.
                if (_gun == null)
                {
                    _gun = new InGameGunModel();
                }

                perksVisualCtrl.ShowPerks(_gun, _upgradeItemId);
            }
        }

        public void UpdateGunInstance()
        {
            if (!PlayFabInventoryGuns.ContainsGun(_gun.GunId))
                return; // IT'S OK JUST WAIT UNTIL CALIBRATION IS COMPLETE

            var gunInstance = PlayFabInventoryGuns.GetGun(_gun.GunId);
            ShowGunInstance(gunInstance, false);
        }

        public void SetCalibratedGun(InGameGunModel calibratedGun, bool forceSliders)
        {
            ShowGunInstance(calibratedGun, forceSliders);
        }

        /// <summary>
        /// While progression shows, the buy button is hidden and the shop currency button is not
        /// clickable; passing false reverses both.
        /// </summary>
        public void ShowProgression(bool show)
        {
            if (show)
            {
                SaveActiveButtons();
                HideAllButtons();
            }
            else
            {
                RestoreButtons();
            }

            progressionSprite.SetActive(show);
            buyButton.SetActive(!show);
            CurrencyDisplay.This.shopCurrencyButton.interactable = !show;
        }

        public void ShowGunInstance(InGameGunModel gun, bool forceSliders)
        {
            // A gun without an id is ignored, and the previous _gun is kept.
            if (string.IsNullOrEmpty(gun.GunId))
            {
                return;
            }

            _gun = gun;


            // Sword and hammer prototypes count as melee; every other prototype uses the range
            // icons.
            SetSliderIcons(gun.Prototype == GunManager.GUN_SWORD_ID || gun.Prototype == GunManager.GUN_HAMMER_ID);

            ShowWeaponDescription(gun);
            perksVisualCtrl.ShowPerks(gun);


            // ShowPerks(gun) cleared and drew the plain layout. SetUpgrade clears again and
            // redraws the upgrade layout with the pending preview.
            if (!string.IsNullOrEmpty(_upgradeItemId))
            {
                SetUpgrade(_upgradeItemId);
            }
        }

        public void ShowRequareButton(bool show, int requareLevel)
        {
            // Values below -1 are ignored. The label shows requareLevel + 1, so 4 shows 5 and -1
            // shows 0.
            if(requareLevel < -1)
            {
                return;
            }


            requiresLevelText.text = Localization.Get("inventory_requires_level") + " " + (requareLevel + 1);
            

            requiresLevelPanel.SetActive(show);
        }

        /// <summary>
        /// Range and melee icons are exclusive: each set is shown only when the other is hidden.
        /// </summary>
        void SetSliderIcons(bool meele = false)
        {
            foreach (var sliderIcon in sliderIconsRange)
            {
                sliderIcon.SetActive(!meele);
            }

            foreach (var sliderIcon in sliderIconsMeele)
            {
                sliderIcon.SetActive(meele);
            }
        }

        List<Button> buttonsWillBeShowed = new List<Button>();

        void SaveActiveButtons()
        {
        }

        void HideAllButtons()
        {
        }

        void RestoreButtons()
        {
            buttonsWillBeShowed.Clear();
        }
    }
}
