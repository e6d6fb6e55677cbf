/*
 * Lazy singleton holding unlock entries, each with an id and a level, in separate lists per
 * category. On first access, This creates a GameObject that persists across scene loads, adds the
 * component to it, and runs Setup. Setup fills the lists from UnlockableItemsManager. Lookups scan
 * a list by id and return the entry's level.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UIButtonsUnlockInformation : MonoBehaviour
    {
        /// <summary>
        /// Unity's overloaded == treats a destroyed object as null, so if the object is destroyed,
        /// the next access to This builds a fresh one.
        /// </summary>
        private static UIButtonsUnlockInformation _this;

        private readonly List<UnlockButtonInformation> maps = new List<UnlockButtonInformation>();
        private readonly List<UnlockButtonInformation> abilities = new List<UnlockButtonInformation>();
        private readonly List<UnlockButtonInformation> skills = new List<UnlockButtonInformation>();
        private readonly List<UnlockButtonInformation> weapons = new List<UnlockButtonInformation>();
        private readonly List<UnlockButtonInformation> towers = new List<UnlockButtonInformation>();
        private readonly List<UnlockButtonInformation> reinforcements = new List<UnlockButtonInformation>();


        public static UIButtonsUnlockInformation This
        {
            get
            {
                if (_this == null)
                {
                    GameObject gameObject = new GameObject("UnlockInformation");
                    _this = gameObject.AddComponent<UIButtonsUnlockInformation>();
                    DontDestroyOnLoad(gameObject);
                    _this.Setup();
                }

                return _this;
            }
        }

        /// <summary>
        /// The accessors return the live lists, so a caller that changes them changes the data
        /// every reader sees.
        /// </summary>
        public List<UnlockButtonInformation> Maps
        {
            get { return maps; }
        }

        public List<UnlockButtonInformation> Abilities
        {
            get { return abilities; }
        }

        public List<UnlockButtonInformation> Skills
        {
            get { return skills; }
        }

        public List<UnlockButtonInformation> Weapons
        {
            get { return weapons; }
        }

        public List<UnlockButtonInformation> Towers
        {
            get { return towers; }
        }

        public List<UnlockButtonInformation> Reinforcements
        {
            get { return reinforcements; }
        }

        public int GetUnlockMapLevel(string id)
        {
            return GetUnlockLevel(maps, id);
        }

        public int GetUnlockAbilityLevel(string id)
        {
            return GetUnlockLevel(abilities, id);
        }

        public int GetUnlockSkillLevel(string id)
        {
            return GetUnlockLevel(skills, id);
        }

        public int GetUnlockWeaponLevel(string id)
        {
            return GetUnlockLevel(weapons, id);
        }

        public int GetUnlockReinforcementLevel(string id)
        {
            return GetUnlockLevel(reinforcements, id);
        }

        public int GetUnlockTowerLevel(string id)
        {
            return GetUnlockLevel(towers, id);
        }


        /// <summary>
        /// Linear scan in which the first matching id wins. It returns 0 when the id is absent or
        /// the list is empty, which callers can't tell apart from an entry at level 0.
        /// </summary>
        private int GetUnlockLevel(List<UnlockButtonInformation> unlockLevel, string id)
        {
            foreach (UnlockButtonInformation informations in unlockLevel)
            {
                if (informations.Id == id)
                {
                    return informations.Level;
                }
            }

            return 0;
        }


        /// <summary>
        /// Public and can be run again to rebuild. The lists are cleared first, so a second call
        /// doesn't duplicate entries.
        /// </summary>
        public void Setup()
        {
            Maps.Clear();
            Abilities.Clear();
            Weapons.Clear();
            Skills.Clear();
            Reinforcements.Clear();
            Towers.Clear();
            
            // Each item is wrapped in a new UnlockButtonInformation, and list order follows the
            // order the manager returns.
            var unlockedItemsMap = UnlockableItemsManager.GetAllGameplayItemWithType(GameplayItemType.MapType);
            foreach (var item in unlockedItemsMap)
            {
                Maps.Add(new UnlockButtonInformation(item));
            }
            
            var unlockedItemsAbility = UnlockableItemsManager.GetAllGameplayItemWithType(GameplayItemType.AbilityType);
            foreach (var item in unlockedItemsAbility)
            {
                Abilities.Add(new UnlockButtonInformation(item));
            }

            var unlockedItemsGun = UnlockableItemsManager.GetAllGameplayItemWithType(GameplayItemType.GunType);
            foreach (var item in unlockedItemsGun)
            {
                Weapons.Add(new UnlockButtonInformation(item));
            }
            
            var unlockedItemsReinforcement = UnlockableItemsManager.GetAllGameplayItemWithType(GameplayItemType.ReinforcementType);
            foreach (var item in unlockedItemsReinforcement)
            {
                Reinforcements.Add(new UnlockButtonInformation(item));
            }

            var unlockedItemsTowers = UnlockableItemsManager.GetAllGameplayItemWithType(GameplayItemType.TowerType);
            foreach (var item in unlockedItemsTowers)
            {
                Towers.Add(new UnlockButtonInformation(item));
            }
        }
    }
}
