/*
 * Keeps a static cache of per-character equipment in step with PlayFab user data. LoadAll fetches
 * the player's data and rebuilds the cache from every key containing "-equip". It also drops
 * unique guns the character doesn't own, then queues removal of older per-item keys. Saves first
 * write the new arrays into the cached entry through UpdateCharacterEquipment, then send each
 * entry as JSON under characterId + "-equip" together with the selected character id. The selected
 * character is memoized from PlayerPrefs, listeners hear of changes through OnUpdateCharacter and
 * onUpdateEquipment, and OnLogOut resets the selection, the cache and Loaded.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace SolleTia.BackEnd
{
    public class PlayFabEquipmentCtrl
    {
        #region CONSTS
        public const string EquipmentCode = "-equip";
        protected const string SelectedCharacterIdCode = "SelectedCharacterId";
        #endregion
        #region PROPERTIES

        /// <summary>
        /// Keys keep the "-equip" suffix, so every lookup must append EquipmentCode to a character
        /// id. Values are shared instances that saves change in place.
        /// </summary>
        private static Dictionary<string, Equipment> _characterEquipments = new Dictionary<string, Equipment>();

        /// <summary>
        /// Set true only after a successful LoadAll and reset by OnLogOut; a failed load leaves it
        /// as it was.
        /// </summary>
        public static bool Loaded { get; private set; }

        /// <summary>
        /// Returns the cache dictionary itself, so callers see and can change the same entries that
        /// saves update.
        /// </summary>
        public static Dictionary<string, Equipment> CharactersEquipments { get { return _characterEquipments; } }

        // memo
        static string selectedCharacter;
        public static string SelectedCharacter
        {
            get
            {
                // An empty value counts as unset, so after OnLogOut clears it, each get reads
                // PlayerPrefs again.
                if (string.IsNullOrEmpty(selectedCharacter))
                {
                    selectedCharacter = PlayerPrefs.GetString(SelectedCharacterIdCode);
                }

                return selectedCharacter;
            }
            set
            {
                // PlayerPrefs and the field are both updated before OnUpdateCharacter fires, so
                // handlers reading the property see the new id.
                PlayerPrefs.SetString(SelectedCharacterIdCode, value);
                selectedCharacter = value;
                if (OnUpdateCharacter != null)
                {
                    OnUpdateCharacter();
                }
            }
        }

        #endregion

        #region PUBLIC METHODS

        public static System.Action OnUpdateCharacter;

        public delegate void OnUpdateEquipment();
        public static OnUpdateEquipment onUpdateEquipment;


        /// <summary>
        /// Assigning through the property also clears the stored PlayerPrefs value and fires
        /// OnUpdateCharacter.
        /// </summary>
        public static void OnLogOut()
        {
            SelectedCharacter = string.Empty;
            _characterEquipments.Clear();
            Loaded = false;
        }

        /// <summary>
        /// The cache is changed for every item before the request is sent, so it keeps the new
        /// values even if the save fails. callback and onUpdateEquipment run on both success and
        /// failure, so the caller can't tell the outcome from them. All entries go out in one
        /// UpdateUserData request.
        /// </summary>
        public static void SaveGroupOfEquipment(List<Equipment> equipments, Action callback)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            foreach (var equipment in equipments)
            {
                var updateEquipment = UpdateCharacterEquipment(equipment.characterId, equipment.map,
                    equipment.towers, equipment.abilities, equipment.guns, equipment.reinforcement, equipment.consumableItems, equipment.clothes);
                var jsonEquip = updateEquipment.Serialize(false);
                // Stored as a JSON string; CacheEquipments parses the same value back into a
                // JsonObject for the Equipment constructor.
                data[equipment.characterId + EquipmentCode] = JsonWrapper.SerializeObject(jsonEquip);
            }
            // The selected id goes with every save, so the server copy follows the local choice.
            data["SelectedCharacter"] = SelectedCharacter;

            var updateEquipmentSuccess = new Action<UpdateUserDataResult>(result =>
            {
                if (callback != null)
                {
                    callback();
                }
                if (onUpdateEquipment != null)
                {
                    onUpdateEquipment();
                }
            });
            var updateEquipmentError = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                if (callback != null)
                {
                    callback();
                }
                if (onUpdateEquipment != null)
                {
                    onUpdateEquipment();
                }
            });

            var request = new UpdateUserDataRequest() { Data = data, Permission = UserDataPermission.Public };
            PlayFabClientAPI.UpdateUserData(request, updateEquipmentSuccess, (error) => updateEquipmentError(error));
        }
        /// <summary>
        /// callBack is invoked without a null check, so it must not be null. onUpdateEquipment
        /// fires only on success.
        /// </summary>
        public static void SaveEquipment(string characterId, string mapId, string[] towers, string[] abilities, string[] guns, string[] reinforcement, string[] consumableItems, string[] clothes, Action<bool> callBack)
        {
            var updateEquipment = UpdateCharacterEquipment(characterId, mapId, towers, abilities, guns, reinforcement, consumableItems, clothes);
            var jsonEquip = updateEquipment.Serialize(false);

            Dictionary<string, string> data = new Dictionary<string, string>()
            {
                { characterId+ EquipmentCode, JsonWrapper.SerializeObject(jsonEquip)},
                { "SelectedCharacter", SelectedCharacter }
            };

            var updateEquipmentSuccess = new Action<UpdateUserDataResult>(result =>
                {
                    callBack(true);
                    if (onUpdateEquipment != null)
                    {
                        onUpdateEquipment();
                    }

                    Core.Debug.LogPlayFab("Character equipment saved: " + characterId);
                });
            var updateEquipmentError = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false);
            });

            var request = new UpdateUserDataRequest() { Data = data, Permission = UserDataPermission.Public };
            PlayFabClientAPI.UpdateUserData(request, updateEquipmentSuccess, (error) => updateEquipmentError(error));
        }
        /// <summary>
        /// A GetUserDataRequest with no keys asks for all of the player's data. On success the
        /// cache is rebuilt and Loaded set before callBack and onUpdateEquipment run, so both can
        /// read the new entries. Removal of older keys starts last.
        /// </summary>
        public static void LoadAll(Action<bool> callBack)
        {
            var updateDataSuccess = new Action<GetUserDataResult>(result =>
            {
                CacheEquipments(result.Data);
                Loaded = true;
                callBack(true);
                if (onUpdateEquipment != null) onUpdateEquipment();
                CheckAndRemoveKeys(result.Data);
            });
            var updateDataError = new Action<PlayFabError>(error =>
            {
                PlayFabErrorCtrl.onError(error);
                callBack(false);
            });

            var getUserData = new GetUserDataRequest();
            PlayFabClientAPI.GetUserData(getUserData, updateDataSuccess, (error) => updateDataError(error));
        }
        /// <summary>
        /// A cached entry comes back as a Clone, so the caller's edits don't reach the cache until
        /// passed to a save. A null, empty or unknown id gets a new default with the two starting
        /// consumables and characterId set to the given value.
        /// </summary>
        public static Equipment GetCharacterEquipment(string character)
        {
            if (!string.IsNullOrEmpty(character) && _characterEquipments.ContainsKey(character + EquipmentCode))
            {
                return _characterEquipments[character + EquipmentCode].Clone();
            }

            var e = Equipment.Empty;
            e.characterId = character;
            e.consumableItems = new string[] { "CI-Heal", "CI-Rokets" };
            return e;
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Creates and caches a default entry the first time a character is saved, then overwrites
        /// every field of the cached instance. Each array is copied with Array.Clone, so later
        /// changes to the caller's arrays don't alter the cache; a null array throws here.
        /// </summary>
        private static Equipment UpdateCharacterEquipment(string characterId, string mapId, string[] towers, string[] abilities,
           string[] guns, string[] reinforcement, string[] consumableItems, string[] clothes)
        {
            Equipment equip = null;
            if (_characterEquipments.ContainsKey(characterId + EquipmentCode))
            {
                equip = _characterEquipments[characterId + EquipmentCode];
            }
            else
            {
                equip = Equipment.Empty;
                equip.characterId = characterId;
                equip.consumableItems = new string[] { "CI-Heal", "CI-Rokets" };
                _characterEquipments[characterId + EquipmentCode] = equip;
            }

            equip.map = mapId;
            equip.towers = towers.Clone() as string[];
            equip.abilities = abilities.Clone() as string[];
            equip.guns = guns.Clone() as string[];
            equip.reinforcement = reinforcement.Clone() as string[];
            equip.consumableItems = consumableItems.Clone() as string[];
            equip.clothes = clothes.Clone() as string[];

            return equip;
        }

        private static void CacheEquipments(Dictionary<string, UserDataRecord> dict)
        {
            // Cleared first, so characters whose key is no longer on the server drop out of the
            // cache.
            _characterEquipments.Clear();

            var keys = new List<string>(dict.Keys);

            foreach (var key in keys)
            {
                try
                {
                    // The suffix may appear anywhere in the key; "SelectedCharacter" and other
                    // data without it are skipped.
                    if (!key.Contains(EquipmentCode))
                    {
                        continue;
                    }

                    var jsonUserData = dict[key].Value;

                    var json = JsonWrapper.DeserializeObject<JsonObject>(jsonUserData);
                    var equipment = new Equipment(json, false);
                    // Removes every "-equip" from the key: "hero1-equip" gives "hero1".
                    equipment.characterId = key.Replace(EquipmentCode, string.Empty);

                    ValidateAndClearEquip(equipment);

                    _characterEquipments[key] = equipment;
                }
                catch (Exception e)
                {
                    // A key that fails to parse is logged and left out of the cache, and the loop
                    // goes on with the rest.
                    Core.Debug.LogErrorPlayFab(e);
                }
            }
        }

        /// <summary>
        /// Drops any equipped gun whose inventory item is unique but not among the character's own
        /// unique guns. Other guns stay, in their order.
        /// </summary>
        private static void ValidateAndClearEquip(Equipment equipment)
        {
            if (equipment.guns != null && equipment.guns.Length > 0)
            {
                var myUniqieGuns = UI.UGUI.UniqueItemsManager.UniqueGuns(equipment.characterId);
                var gunEquipedList = new List<string>(equipment.guns);
                for (int i = 0; i < gunEquipedList.Count; i++)
                {
                    // Guns are stored as inventory instance ids. An instance that isn't found
                    // passes a null item id to IsUniqueItem.
                    var ig = PlayFabInventoryCtrl.GetItemByInstanceId(gunEquipedList[i]);
                    var itemId = ig == null ? null : ig.ItemId;
                    if (UI.UGUI.UniqueItemsManager.IsUniqueItem(itemId))
                    {
                        if (!myUniqieGuns.Contains(itemId))
                        {
                            gunEquipedList.RemoveAt(i);
                            // Steps back after RemoveAt so the element shifted into slot i is
                            // checked. With ["a","b"] and "a" removed, i returns to 0 and "b" is
                            // tested next.
                            i--;
                        }
                    }
                }
                equipment.guns = gunEquipedList.ToArray();
            }
        }

        /// <summary>
        /// Runs after LoadAll has already reported success, so its outcome never reaches the
        /// caller; failures are only logged.
        /// </summary>
        private static void CheckAndRemoveKeys(Dictionary<string, UserDataRecord> dict)
        {
            try
            {
                var keysToRemove = new List<string>();
                keysToRemove.AddRange(CheckHelper("towers", dict));
                keysToRemove.AddRange(CheckHelper("abilities", dict));
                keysToRemove.AddRange(CheckHelper("guns", dict));
                keysToRemove.AddRange(CheckHelper("reinforcement", dict));
                keysToRemove.AddRange(CheckHelper("talents", dict));
                keysToRemove.AddRange(CheckHelper("clothes", dict));

                if (keysToRemove.Count > 0)
                {
                    // Only the first 20 keys go into one request. Any others stay on the server
                    // and are found again by a later LoadAll.
                    if (keysToRemove.Count > 20)
                    {
                        keysToRemove.RemoveRange(20, keysToRemove.Count - 20);
                    }
                    UpdateUserDataRequest updateKeysRequest = new UpdateUserDataRequest();
                    updateKeysRequest.KeysToRemove = keysToRemove;

                    // A success needs no local change, since none of these keys contain "-equip"
                    // and so none were cached.
                    Action<UpdateUserDataResult> removeKeysSuccess = new Action<UpdateUserDataResult>((result) => { });
                    Action<PlayFabError> removeKeysError = new Action<PlayFabError>((error) => { PlayFabErrorCtrl.onError(error); });

                    PlayFabClientAPI.UpdateUserData(updateKeysRequest, removeKeysSuccess, (error) => removeKeysError(error));
                }
            }
            catch (Exception e)
            {
                Core.Debug.LogErrorPlayFab(e);
            }
        }

        /// <summary>
        /// Collects which of itemName + "sCount" and itemName + 0 to 9 exist. For "guns" that is
        /// "gunssCount" and "guns0" through "guns9", at most 11 keys, so the six names give up to
        /// 66.
        /// </summary>
        private static List<string> CheckHelper(string itemName, Dictionary<string, UserDataRecord> dict)
        {
            List<string> keysToRemove = new List<string>();

            if (dict.ContainsKey(itemName + "sCount"))
            {
                keysToRemove.Add(itemName + "sCount");
            }
            for (int i = 0; i < 10; ++i)
            {
                if (dict.ContainsKey(itemName + i))
                {
                    keysToRemove.Add(itemName + i);
                }
            }

            return keysToRemove;
        }
        #endregion
    }
}
