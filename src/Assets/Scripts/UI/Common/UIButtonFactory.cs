/*
 * Instantiates button prefabs and initializes them either by id or from a config.
 * GetUnlockedButtons reads the unlock information singleton and builds a button for every entry
 * whose level equals the requested one. Each button is marked locked unless isOpened is true.
 * Buttons are created with no parent, and the caller is responsible for placing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.UI.Abilities;
using Assets.Scripts.UI.Patterns;
using Assets.Scripts.UI.Reinforcements;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.Weapons;

using Core.Shared.GameLogic.GameObjects;

using Shared.Models;

using UI.UGUI;

using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIButtonFactory : SingletonGameObject<UIButtonFactory>
    {
        /// <summary>
        /// Added in front of weapon ids that lack it. The check uses Contains, so "Rifle" becomes
        /// "Gun-Rifle", while any id that already holds "Gun-" anywhere stays as it is.
        /// </summary>
        protected static string GUN_ID_PREFIX = "Gun-";
        [SerializeField] private UIUnlockableButton mapPrefab;
        [SerializeField] private UIAbilityButton abilityPrefab;
        [SerializeField] private UIUltimateButton ultimatePrefab;
        [SerializeField] private UIConsumableItemButton consumableItemPrefab;
        [SerializeField] private UIWeaponButton weaponPrefab;
        [SerializeField] private UITowerButton towerPrefab;
        [SerializeField] private UIReinforcementButton reinforcementPrefab;

        public UIButtonsUnlockInformation UnlockInformation
        {
            // Reading this property creates and fills the unlock information object on first use.
            get { return UIButtonsUnlockInformation.This; }
        }

        public List<UIUnlockableButton> GetUnlockedButtons(int level, bool isOpened)
        {
            // Buttons are appended by category in a fixed order: maps, abilities, towers, weapons,
            // reinforcements. The Skills list is not read.
            List<UIUnlockableButton> allButtons = new List<UIUnlockableButton>();

            AddButtons(level, isOpened, mapPrefab, UnlockInformation.Maps, allButtons);
            AddButtons(level, isOpened, abilityPrefab, UnlockInformation.Abilities, allButtons);
            AddButtons(level, isOpened, towerPrefab, UnlockInformation.Towers, allButtons);
            AddWeaponButtons(level, isOpened, weaponPrefab, UnlockInformation.Weapons, allButtons);
            AddButtons(level, isOpened, reinforcementPrefab, UnlockInformation.Reinforcements, allButtons);

            return allButtons;
        }

        /// <summary>
        /// The level must match exactly, so level 3 picks up only entries unlocked at 3, not those
        /// below it. Every match gets the same lock state.
        /// </summary>
        private void AddButtons(int level, bool isOpened, UIUnlockableButton prefab, List<UnlockButtonInformation> unlockButtonInformations, List<UIUnlockableButton> allButtons)
        {
            for (var index = 0; index < unlockButtonInformations.Count; index++)
            {
                var item = unlockButtonInformations[index];

                if (item.Level == level)
                {
                    UIUnlockableButton button = Instantiate(prefab);
                    button.Initialize(item.Id);
                    button.UnlockButtonInformation = item;
                    button.IsLocked = isOpened == false;
                    allButtons.Add(button);
                }
            }
        }


        /// <summary>
        /// Same as AddButtons, except the id passed to Initialize gets GUN_ID_PREFIX added when
        /// missing.
        /// </summary>
        private void AddWeaponButtons(int level, bool isOpened, UIUnlockableButton prefab, List<UnlockButtonInformation> unlockButtonInformations, List<UIUnlockableButton> allButtons)
        {
            for (var index = 0; index < unlockButtonInformations.Count; index++)
            {
                var item = unlockButtonInformations[index];

                if (item.Level == level)
                {
                    UIUnlockableButton button = Instantiate(prefab);

                    var id = item.Id;
                    if (id.Contains(GUN_ID_PREFIX) == false)
                        id = GUN_ID_PREFIX + id;

                    button.Initialize(id);
                    button.UnlockButtonInformation = item;
                    button.IsLocked = isOpened == false;
                    allButtons.Add(button);
                }
            }
        }

        /// <summary>
        /// The id-based getters only call Initialize(id); they set no unlock information or lock
        /// state.
        /// </summary>
        public UIUnlockableButton GetMapButton(string id)
        {
            UIUnlockableButton button = Instantiate(mapPrefab);
            button.Initialize(id);
            return button;
        }

        public UIAbilityButton GetAbilityButton(string id)
        {
            UIAbilityButton button = Instantiate(abilityPrefab);
            button.Initialize(id);
            return button;
        }

        public UIWeaponButton GetWeaponButton(string gunId)
        {
            UIWeaponButton button = Instantiate(weaponPrefab);
            button.Initialize(gunId);
            return button;
        }

        public UIReinforcementButton GetReinforcementButton(string reinforcementId)
        {
            var button = Instantiate(reinforcementPrefab);
            button.Initialize(reinforcementId);
            return button;
        }

        public UITowerButton GetTowerButton(string towerType)
        {
            UITowerButton button = Instantiate(towerPrefab);
            button.Initialize(towerType);
            return button;
        }


        /// <summary>
        /// The config-based getters pass the unit object through to the button's Initialize.
        /// </summary>
        public UIUltimateButton GetUltimateButton(SkillConfig skillConfig, IGameObject unitObject)
        {
            UIUltimateButton button = Instantiate(ultimatePrefab);
            button.Initialize(skillConfig, unitObject);
            return button;
        }

        public UIConsumableItemButton GetConsumableItemButton(SkillConfig consumableConfig, IGameObject unitObject)
        {
            UIConsumableItemButton itemButton = Instantiate(consumableItemPrefab);
            itemButton.Initialize(consumableConfig, unitObject);
            return itemButton;
        }


        public UIAbilityButton GetAbilityButton(SkillConfig skillConfig, IGameObject unitObject)
        {
            UIAbilityButton button = Instantiate(abilityPrefab);
            button.Initialize(skillConfig, unitObject);
            return button;
        }


        public UIWeaponButton GetWeaponButton(InGameGunModel gun, bool needShowPerk, bool isInteractable = true)
        {
            UIWeaponButton button = Instantiate(weaponPrefab);
            button.Initialize(gun, needShowPerk, isInteractable);
            return button;
        }

        /// <summary>
        /// Tower overload taking a Tower.Type value instead of the string id used by the other
        /// GetTowerButton.
        /// </summary>
        public UITowerButton GetTowerButton(Tower.Type towerType)
        {
            UITowerButton button = Instantiate(towerPrefab);
            button.Initialize(towerType);
            return button;
        }

    }
}
