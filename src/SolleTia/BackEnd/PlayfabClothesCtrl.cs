/*
 * Tracks which cosmetic items, hat skins and gun skins, are equipped, using an in-memory list
 * copied from EquipmentManager. UpdateClothes loads the list and TakeOn and TakeOff edit it.
 * SaveClothes filters the list and writes it back through EquipmentManager. Lookup tables for hats
 * and gun skins are built lazily on first query from the configs in
 * SharedSingletons.ConfigsContainer and then reused; the Is* checks and saving all depend on them.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using Core;
using Core.Visual;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabClothesCtrl
    {
        #region Clothes

        public class HatSkinData
        {
            public string HatPlayFabId;
            public HatConfig HatConfig;
        }

        public class WeaponSkinData
        {
            public string GunSkinPlayFabId;
            public string GunPlayFabId;
        }

        public static bool HasAnyClothes {
            get { return CurrentClothes.Count > 0; }
        }

        public static void UpdateClothes()
        {
            CurrentClothes = new List<string>(EquipmentManager.Clothes);
        }

        public static void SaveClothes()
        {
            EquipmentManager.SetNewClothes(ValidateAndClearClothesArray(CurrentClothes.ToArray()));
            EquipmentManager.Save();
        }

        /// <summary>
        /// Working copy of equipped item ids. Edits stay local until SaveClothes.
        /// </summary>
        static List<string> CurrentClothes { get; set; } = new List<string>();

        static Dictionary<string, HatSkinData> _hatsHash;
        static Dictionary<string, WeaponSkinData> _weaponsHash;
        /// <summary>
        /// Skins grouped by gun PlayFab id, then by skin id.
        /// </summary>
        static Dictionary<string, Dictionary<string, WeaponSkinData>> _weaponsSortedByClassHash;

        public static bool IsHat(string itemId)
        {
            InitHats();
            return _hatsHash.ContainsKey(itemId);
        }

        public static bool IsWeapon(string itemId)
        {
            InitWeapons();
            return _weaponsHash.ContainsKey(itemId);
        }

        public static bool IsTaked(string itemId)
        {
            foreach (var clother in CurrentClothes)
            {
                if (clother == itemId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Equipping a hat first removes every equipped hat. Equipping a gun skin first removes
        /// equipped skins of the same gun only. Example: with skin A of gun G and skin X of gun H
        /// equipped, taking on skin B of G leaves X and B.
        /// </summary>
        public static void TakeOn(string itemId)
        {
            if (IsHat(itemId))
            {
                CurrentClothes.RemoveAll((obj) =>
                {
                    if (_hatsHash.ContainsKey(obj))
                        return true;
                    return false;
                });
            }

            if (IsWeapon(itemId))
            {
                CurrentClothes.RemoveAll((obj) =>
                {
                    if (IsWeapon(obj) && _weaponsHash[itemId].GunPlayFabId == _weaponsHash[obj].GunPlayFabId)
                        return true;
                    return false;
                });
            }

            CurrentClothes.Add(itemId);
        }

        /// <summary>
        /// Removes every copy of the id; an id that is not equipped changes nothing.
        /// </summary>
        public static void TakeOff(string itemId)
        {
            CurrentClothes.RemoveAll((obj) =>
            {
                if (obj == itemId)
                    return true;
                return false;
            });
        }

        [Obsolete]
        public static void CreateItem(string partsItemId, Action<bool> callBack)
        {
            PlayFabInventoryCtrl.CreateCollectibleItem(partsItemId, callBack);
        }

        /// <summary>
        /// Returns the same array when every id is a known hat or gun skin, or when the array is
        /// null or empty. Otherwise it returns a new array holding only the known ids, in their
        /// original order.
        /// </summary>
        public static string[] ValidateAndClearClothesArray(string[] array, bool validateExisting = true, bool validateForUser = true)
        {
            if(ValidateClothesArray(array, validateExisting, validateForUser))
                return array;

            List<string> verifiedClothes = new List<string>();

            for (int i = 0; i < array.Length; i++)
            {
                if (validateExisting)
                {
                    if(IsHat(array[i]) || IsWeapon(array[i]))
                    {
                        verifiedClothes.Add(array[i]);
                    }
                }
            }


            return verifiedClothes.ToArray();
        }

        private static bool ValidateClothesArray(string[] array,
            bool validateExisting = true, bool validateForUser = true)
        {
            if (array != null && array.Length > 0)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (validateExisting && (IsHat(array[i]) || IsWeapon(array[i])))
                        continue;
                    return false;
                }
            }
            return true;
        }

        private static void InitWeapons()
        {
            if (_weaponsHash != null)
                return;

            _weaponsHash = new Dictionary<string, WeaponSkinData>();
            _weaponsSortedByClassHash = new Dictionary<string, Dictionary<string, WeaponSkinData>>();
            // Tables are filled once. Configs added to the container later are not picked up.
            SharedSingletons.ConfigsContainer.ForEach<Core.GameLogic.Guns.GunConfig>(AddWeaponSkinn);
        }

        private static void AddWeaponSkinn(Core.GameLogic.Guns.GunConfig gunConfig)
        {
            var skins = gunConfig?.GunVisualConfig?.Skins;
            // Guns without a PlayFab id or without skins add nothing. Skins without an id are
            // skipped. A later skin with an already seen id overwrites the earlier entry.
            if (skins == null || string.IsNullOrEmpty(gunConfig.PlayFabId) || gunConfig.GunVisualConfig.Skins.Length <= 0)
                return;

            foreach (var skin in gunConfig.GunVisualConfig.Skins)
            {
                if (skin == null || string.IsNullOrEmpty(skin.PlayFabId))
                    continue;

                var data = new WeaponSkinData()
                {
                    GunSkinPlayFabId = skin.PlayFabId,
                    GunPlayFabId = gunConfig.PlayFabId
                };
                _weaponsHash[data.GunSkinPlayFabId] = data;

                if (!_weaponsSortedByClassHash.ContainsKey(data.GunPlayFabId))
                {
                    _weaponsSortedByClassHash[data.GunPlayFabId] = new Dictionary<string, WeaponSkinData>();
                }

                _weaponsSortedByClassHash[data.GunPlayFabId][data.GunSkinPlayFabId] = data;
            }
        }

        private static void InitHats()
        {
            if (_hatsHash != null)
                return;

            _hatsHash = new Dictionary<string, HatSkinData>();
            SharedSingletons.ConfigsContainer.ForEach<HatConfig>(AddHatConfig);
        }

        private static void AddHatConfig(HatConfig hatConfig)
        {
            // Incomplete hat configs are logged and left out, so their ids count as unknown and
            // are dropped on save.
            if (hatConfig == null || hatConfig.DefaultHat == null || string.IsNullOrEmpty(hatConfig.PlayFabId))
            {
                Core.Debug.LogErrorVisuals("null any part of hat in: " + hatConfig?.name);
                return;
            }

            var data = new HatSkinData()
            {
                HatConfig = hatConfig,
                HatPlayFabId = hatConfig.PlayFabId
            };

            _hatsHash[hatConfig.PlayFabId] = data;
        }

        /// <summary>
        /// Joins equipped ids with a leading space before each one; ["a","b"] gives " a b", and an
        /// empty list gives an empty string.
        /// </summary>
        private static string ClothesAsOneString()
        {
            string id = string.Empty;

            if (CurrentClothes == null || CurrentClothes.Count <= 0)
                return id;

            foreach (var item in CurrentClothes)
            {
                id = id + " " + item;
            }

            return id;
        }

        #endregion
    }

}
