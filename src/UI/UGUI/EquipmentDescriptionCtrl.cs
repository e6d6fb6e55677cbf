/*
 * Fills a description panel for the selected equipment button. SetBtn sets the localized title and
 * text from the button's DescriptionUnit. It then passes the button to ShowWeapon and ShowAbility
 * and the button's unique name to ShowPrice; each of these looks for its own component or price
 * and hides its widgets when it finds none. For weapons, the panel shows a damage line built from
 * the minimum, current, next and maximum upgrade levels, melee or ranged icons, and the clip size
 * and reload time from the gun config.
 */
using Core;
using Core.GameLogic.Guns;
using Core.Shared;
using Core.Shared.GameLogic.GameObjects;
using Core.Upgrades;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class EquipmentDescriptionCtrl : MonoBehaviour
    {
        public Text descriptionLabel;
        public Text descriptionTitleLabel;
        public GameObject[] sliderIconsMeele;
        public GameObject[] sliderIconsRange;

        public UpgradeStatsLineController weaponStatsLineController;

        public Text priceLabel;
        public Text timeLabel;
        public Text clipSize;
        public Text reloadTime;

        public void SetBtn(GameObject selectedBtn)
        {
            // A null button clears the title and shows placeholder text; the other sections then
            // hide themselves.
            if (selectedBtn == null)
            {
                descriptionTitleLabel.text = string.Empty;
                descriptionLabel.text = "Select any.";
            }
            else
            {
                DescriptionUnit du = selectedBtn.GetComponent<DescriptionUnit>();
                if (du != null)
                {
                    descriptionTitleLabel.text = Localization.Get(du.Title, true);
                    descriptionLabel.text = Localization.Get(du.Text, true);
                }
                else
                {
                    // Without a DescriptionUnit only the text changes, and the title keeps its
                    // previous value.
                    descriptionLabel.text = "NO DESCRIPTION!";
                }
            }

            // This is null when the button is null or has no UIHandler, and ShowPrice then
            // receives null.
            string buttonId = selectedBtn?.GetComponent<UIHandler>()?.GetUniqueName();

            ShowWeapon(selectedBtn);
            ShowPrice(buttonId);
            ShowAbility(selectedBtn);
        }

        private void ShowWeapon(GameObject button)
        {
            WeaponUIHandler weaponHandler = null;
            if (button != null)
            {
                weaponHandler = button.GetComponent<WeaponUIHandler>();
            }

            // These labels are hidden first, so they stay hidden unless a gun config is found
            // below.
            reloadTime?.gameObject.SetActive(false);
            clipSize?.gameObject.SetActive(false);

            if (weaponHandler == null)
            {
                if (weaponStatsLineController != null)
                {
                    weaponStatsLineController.gameObject.SetActive(false);
                }
                return;
            }
            weaponStatsLineController.gameObject.SetActive(true);

            string weaponId = weaponHandler.GunId;
            var gunUpgradeValue = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(weaponId);
            int currentLevel = gunUpgradeValue.GetCurrentLevel();
            const int minLevel = -1;
            const int maxLevel = 13;
            // The next level is one above the current level, clamped to -1..13; for example, level
            // 5 gives 6, while level 13 gives 13, so current and next damage are equal at the top
            // level.
            int nextLevel = Mathf.Clamp(gunUpgradeValue.GetCurrentLevel() + 1, minLevel, maxLevel);
            // Damage is read at four levels: level -1 sets the start of the line and level 13 sets
            // its end.
            float weaponMinDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(weaponId, minLevel, 1);
            float weaponCurDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(weaponId, gunUpgradeValue.GetCurrentLevel(), 1);
            float weaponNextLevelDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(weaponId, nextLevel, 1);
            float weaponMaxDamage = UpgradesHandler.GetWeaponDamageUpgradeValue(weaponId, maxLevel, 1);
            weaponStatsLineController.SetLine(
                weaponMinDamage,
                weaponMaxDamage,
                weaponCurDamage,
                weaponNextLevelDamage,
                currentLevel,
                maxLevel);

            // Only the sword and hammer ids count as melee; every other weapon shows the ranged
            // icons.
            bool isMeele = weaponId == GunManager.GUN_SWORD_ID || weaponId == GunManager.GUN_HAMMER_ID;

            foreach (GameObject icon in sliderIconsMeele)
            {
                if (icon != null)
                {
                    icon.SetActive(isMeele);
                }
            }
            foreach (GameObject icon in sliderIconsRange)
            {
                if (icon != null)
                {
                    icon.SetActive(!isMeele);
                }
            }

            GunConfig config = SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(weaponId);
            if (config != null)
            {
                // The format "##.##" prints up to two decimals with no padding; for example, 1.5
                // prints as "1.5".
                clipSize.text = config.ClipSize.ToString("##.##");
                reloadTime.text = config.ReloadTime.ToString("##.##");
                clipSize.gameObject.SetActive(true);
                reloadTime.gameObject.SetActive(true);
            }
        }

        private void ShowPrice(string itemId)
        {
            // Panels without a price label skip the price entirely.
            if (priceLabel == null) return;

            // A null price from the helper hides the label.
            int? price = UIHelper.GetSellableItemBuyPrice(itemId);
            if (price == null)
            {
                priceLabel.gameObject.SetActive(false);
                return;
            }

            priceLabel.gameObject.SetActive(true);
            priceLabel.text = $"{price}";
        }

        private void ShowAbility(GameObject button)
        {
            AbilityUIHandler abilityHandler = null;

            if (button != null)
            {
                abilityHandler = button.GetComponent<AbilityUIHandler>();
            }

            // Buttons that are not abilities hide the cooldown label.
            if (abilityHandler == null)
            {
                if (timeLabel)
                {
                    timeLabel.gameObject.SetActive(false);
                }
                return;
            }

            SkillConfig config = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(abilityHandler.abilityId);
            if (config != null)
            {

                // The label text is set and the label is shown.
                timeLabel.text = config.CoolDownTime.ToString();
                timeLabel.gameObject.SetActive(true);
            }
            else if (timeLabel)
            {
                timeLabel.gameObject.SetActive(false);
            }
        }
    }
}
