/*
 * Keeps static tables of the characters defined in the catalog and the characters the player owns,
 * built from PlayFab data. When the catalog named "5" updates, SplitCatalog rebuilds
 * charactersInfo. UpdateAwailableCharacters then rebuilds _availableCharacters from the inventory
 * snapshot and adds premium characters for premium users; it raises onChangeAvailableCharacters
 * when the set of ids changes. Awake wires these handlers to catalog, premium, read-only data and
 * logout events. GetNewCharacter asks a cloud script to grant a character and then refreshes
 * inventory and the owned set. HasEmptySlots and NextCharacterUnlockLevel compare the player's
 * level with the unlock levels from title data, skipping as many entries as characters already
 * granted.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.GameLogic;
using Core.Metrica;
using Core.GameLogic.Guns;
using Core.PlayFab;
using Core.PlayFab.Structures;
using UnityEngine;
using Debug = Core.Debug;

namespace SolleTia.BackEnd
{
    /// <summary>
    /// Unity adds a PhotonNet component to the object when this one is added, and blocks removing
    /// it while this one is present.
    /// </summary>
    [RequireComponent(typeof(PhotonNet))]
    public class PlayFabCharacterCtrl : MonoBehaviour
    {
        public const string CHARACTER_WITHOUT_RELOADING_ARMORER = "Character-Armorer";
        public const string CHARACTER_FOR_TUTORIAL_AI = "Character-Armorer";

        /// <summary>
        /// Keys read from the JSON in each catalog item's CustomData.
        /// </summary>
        private const string CHARACTER_CUSTOM_DATA_CODE_MIN_VERSION = "MinVersion";
        private const string CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL = "unlockLevel";
        private const string CHARACTER_CUSTOM_DATA_CODE_PREMIUM = "premiumChar";

        private const string READONLY_DATA_LAST_GRANTED_CHARACTER_LEVEL_KEY = "lastGrantedCharLevel";

        /// <summary>
        /// Character definitions by id, filled by SplitCatalog. The CharacterInstance constructors
        /// index into this table, so the catalog must be split before the inventory is turned into
        /// owned characters.
        /// </summary>
        private static Dictionary<string, CharacterInfo> charactersInfo = new Dictionary<string, CharacterInfo>();
        /// <summary>
        /// Owned characters by id, rebuilt by UpdateAwailableCharacters.
        /// </summary>
        private static Dictionary<string, CharacterInstance> _availableCharacters = new Dictionary<string, CharacterInstance>();

        /// <summary>
        /// Grant progress read from the user's read-only data; null before that data loads and
        /// after logout, in which case the granted count is taken as 0.
        /// </summary>
        private static CharacterGrantInfo characterGrantInfo;

        public static Action onChangeAvailableCharacters;
        public static event Action<string> OnCharacterSuccesfullyGranted;
        
        /// <summary>
        /// Read-only view of one catalog character. An item without a MinVersion that passes
        /// PhotonNet.ValidateGameVersion returns early, so unlockLevel stays 0 and isPremium and
        /// IsBuyable stay false.
        /// </summary>
        public class CharacterInfo
        {
            public string id { get; private set; }
            public bool availableForThisVersion { get; private set; }
            public int unlockLevel { get; private set; }
            public CatalogItem catalogItem { get; private set; }
            public bool isPremium { get; private set; }

            public CharacterInfo(CatalogItem ctItem)
            {
                id = ctItem.ItemId;
                catalogItem = ctItem;
                // Invalid JSON throws here; SplitCatalog catches the exception and skips the item.
                var data = JsonWrapper.DeserializeObject<JsonObject>(ctItem.CustomData);
                availableForThisVersion = data.ContainsKey(CHARACTER_CUSTOM_DATA_CODE_MIN_VERSION) &&
                                          PhotonNet.ValidateGameVersion(data[CHARACTER_CUSTOM_DATA_CODE_MIN_VERSION] as string);

                if (!availableForThisVersion) return;
                
                int unlockLevel = 0;
                if (data.ContainsKey(CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL))
                {
                    // A missing or non-numeric value leaves unlockLevel at 0, because TryParse
                    // sets its out value to 0 on failure. "12" gives 12.
                    int.TryParse(data[CHARACTER_CUSTOM_DATA_CODE_UNLOCK_LEVEL] as string, out unlockLevel);
                }
                // Either the premium item class or the presence of the premiumChar key, whatever
                // its value, marks the character as premium.
                if (ctItem.ItemClass == "characterPremium" || data.ContainsKey(CHARACTER_CUSTOM_DATA_CODE_PREMIUM))
                {
                    isPremium = true;
                }
                this.unlockLevel = unlockLevel;
                IsBuyable = catalogItem.Tags.Contains("buyable-character") || catalogItem.Tags.Contains("purchasable");
            }

            public bool IsBuyable { get; }
        }

        public class CharacterInstance
        {
            public string id { get; private set; }
            public CharacterInfo info { get; private set; }
            public DateTime purchasingDate { get; private set; }

            /// <summary>
            /// Used for premium characters granted through a premium subscription. No inventory
            /// item exists for them, so purchasingDate keeps default(DateTime).
            /// </summary>
            public CharacterInstance(string charId)
            {
                id = charId;
                info = charactersInfo[charId];
            }

            /// <summary>
            /// Throws KeyNotFoundException if the item id is missing from charactersInfo. A missing
            /// purchase date falls back to the current local time.
            /// </summary>
            public CharacterInstance(ItemInstance itemInstance)
            {
                id = itemInstance.ItemId;
                info = charactersInfo[itemInstance.ItemId];
                purchasingDate = itemInstance.PurchaseDate.HasValue ? itemInstance.PurchaseDate.Value : DateTime.Now;
            }
        }

        /// <summary>
        /// Both lists are fresh copies, so callers may change them without touching the tables.
        /// </summary>
        public static List<CharacterInfo> CharactersInfo
        {
            get { return new List<CharacterInfo>(charactersInfo.Values); }
        }

        public static List<string> AvaileableCharacters
        {
            get { return new List<string>(_availableCharacters.Keys); }
        }

        public static CharacterInfo GetCharacterInfo(string characterId)
        {
            if (charactersInfo.ContainsKey(characterId))
            {
                return charactersInfo[characterId];
            }
            return null;
        }

        public static bool IsAvailableCharacter(string id)
        {
            return _availableCharacters.ContainsKey(id);
        }

        public static bool IsPremiumCharacter(string characterId)
        {
            if (charactersInfo.ContainsKey(characterId))
            {
                return charactersInfo[characterId].isPremium;
            }
            return false;
        }

        /// <summary>
        /// Returns true when a character can still be granted for the given level, or for the
        /// current level if none is given. Example: unlock levels [2,5,10], 1 already granted,
        /// level 6 checks 5 and 10 and returns true on 5. Level 4 returns false.
        /// </summary>
        public static bool HasEmptySlots(int? levelToCheck = null)
        {
            bool premiumCharactersFilter(string character) => !IsPremiumCharacter(character);
            // No slot exists unless at least one unowned, non-buyable, non-premium character
            // remains to be granted.
            bool characterAvalible = UnAvailableCharacters.Any(premiumCharactersFilter);
            if (!characterAvalible)
                return false;

            var unlockLevels = CharactersUnlockLevels();
            var levelForCheck = levelToCheck != null ? levelToCheck.Value : PlayFabUserInfoCtrl.currentLevel;
            int _lastGrantedCharLevel = characterGrantInfo?.CountOfGrantedCharacters ?? 0;
            if (unlockLevels.Count <= _lastGrantedCharLevel)
                return false;

            // Every remaining entry is checked rather than only the next one, so the list does not
            // need to be sorted.
            for (int i = _lastGrantedCharLevel; i < unlockLevels.Count; i++)
            {
                if (levelForCheck >= unlockLevels[i])
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the unlock level at the index equal to the granted count. With [2,5,10] and 1
        /// granted this gives 5. Once all three are granted it gives 999.
        /// </summary>
        public static int NextCharacterUnlockLevel()
        {
            List<int> unlockLevels = CharactersUnlockLevels();

            int _lastGrantedCharLevel = characterGrantInfo?.CountOfGrantedCharacters ?? 0;
            if (unlockLevels.Count <= _lastGrantedCharLevel)
                return 999;

            return unlockLevels[_lastGrantedCharLevel];
        }

        /// <summary>
        /// Title data "CharsUnlockLevels" holds a JSON array of numeric strings; ["2","5","10"]
        /// becomes [2,5,10]. A missing key gives an empty list. A non-numeric entry makes int.Parse
        /// throw. The list is parsed again on every call.
        /// </summary>
        public static List<int> CharactersUnlockLevels()
        {
            if (PlayFabTitleDataCtrl.TitleData == null || !PlayFabTitleDataCtrl.TitleData.ContainsKey("CharsUnlockLevels"))
            {
                return new List<int>();
            }

            var charsUnlockLevels = JsonWrapper.DeserializeObject<List<string>>(PlayFabTitleDataCtrl.TitleData["CharsUnlockLevels"]);
            var unlockLevelsInt = new List<int>();
            foreach (var charsUnlockLevel in charsUnlockLevels)
            {
                unlockLevelsInt.Add(int.Parse(charsUnlockLevel));
            }
            return unlockLevelsInt;
        }

        public static void GetNewCharacter(string characterId, float timeAtSelectScreen, Action<bool> callBack)
        {
            Metrica.ReportEvent("start_hero_selection", (Dictionary<string, object>)null);

            // Taken before the request is sent, so it is the owned count at call time plus one; a
            // player with no characters gets 1, which triggers the first-selection reports.
            int characterNumber = AvaileableCharacters.Count + 1;

            var request = new ExecuteCloudScriptRequest
            {
                FunctionName = "getCharacter",
                SpecificRevision = PlayFabCloudScriptsCtrl.LastCloudRevision,
                FunctionParameter = new { characterId }
            };
            // Reports failure to the caller before passing the error to the shared error handler.
            Action<PlayFabError> errorCallback = (error) =>
             {
                 callBack?.Invoke(false);
                 PlayFabErrorCtrl.onError(error);
             };

            Action<ExecuteCloudScriptResult> succesCallback = (result) =>
              {
                  // A FunctionResult that is not a JsonObject, or that lacks "status", throws
                  // inside this block. The catch then reports false to the caller.
                  try
                  {
                      var data = result.FunctionResult as JsonObject;
                      var status = data["status"] as string;

                      if (status != "OK")
                      {
                          callBack?.Invoke(false);
                          UnityEngine.Debug.LogError("GetNewCharacter: " + result.FunctionResult);
                          return;
                      }

                      // Runs after the inventory reload, so the caller gets the reload's result.
                      // The owned set is rebuilt from the new snapshot before
                      // OnCharacterSuccesfullyGranted fires.
                      Action<bool> onInventoryUpdateCallback = (res) =>
                      {
                          callBack?.Invoke(res);
                          UpdateAwailableCharacters();
                          OnCharacterSuccesfullyGranted.Invoke(characterId);
                      };

                      PlayFabInventoryCtrl.UpdateInventory(onInventoryUpdateCallback);
                      // Reported right after the inventory reload starts, without waiting for it
                      // to finish.
                      StatisticCtrl.NewCharacterGeted(characterNumber, characterId);
                      if (characterNumber == 1)
                      {
                          Metrica.ReportEvent("first_hero_selection", new
                          {
                              character_name = characterId,
                              time = (int)timeAtSelectScreen
                          });
                          Metrica.ReportEventTutorial("01_hero_selection");
                      }
                  }
                  catch (Exception e)
                  {
                      callBack?.Invoke(false);
                      UnityEngine.Debug.LogError("Finish parse: " + result.FunctionResult + " || " + e);
                  }
              };

            PlayFabClientAPI.ExecuteCloudScript(request, succesCallback, errorCallback);
        }

        public static void SplitAvailableCharacters(List<ItemInstance> inventorySnapshot)
        {
            UpdateAwailableCharacters();
        }

        /// <summary>
        /// Characters neither owned, buyable nor premium. The list is recomputed on each read from
        /// copies of both tables.
        /// </summary>
        private static List<string> UnAvailableCharacters
        {
            get
            {
                var unawailableChars = new List<string>();

                foreach (var character in CharactersInfo)
                {

                    if (AvaileableCharacters.Contains(character.id))
                        continue;

                    if (character.IsBuyable || character.isPremium)
                        continue;

                    unawailableChars.Add(character.id);
                }

                return unawailableChars;
            }
        }

        private static List<string> allCharacters;

        /// <summary>
        /// Built from charactersInfo on first read and reused afterwards; a later catalog rebuild
        /// does not change it.
        /// </summary>
        public static List<string> AllCharacters
        {
            get
            {
                if (allCharacters == null)
                {
                    allCharacters = new List<string>();
                    foreach (var character in CharactersInfo)
                    {
                        allCharacters.Add(character.id);
                    }
                }
                return allCharacters;
            }
        }

        /// <summary>
        /// Owned ids ordered oldest purchase first. Premium-subscription characters have
        /// default(DateTime) as their date, so they come before purchased ones.
        /// </summary>
        public static List<string> AvailableCharactersSortedByPurchasingDate
        {
            get
            {
                var characterInstances = new List<KeyValuePair<string,CharacterInstance>>();
                foreach (var characterInstance in _availableCharacters)
                {
                    characterInstances.Add(characterInstance);
                }

                characterInstances.Sort((x, y) =>
                {
                    return x.Value.purchasingDate.CompareTo(y.Value.purchasingDate);
                });

                var result = new List<string>();

                foreach (var character in characterInstances)
                {
                    result.Add(character.Key);
                }
                return result;
            }
        }

        private static void UpdateAwailableCharacters()
        {
            // AvaileableCharacters returns a copy of the keys, so this snapshot survives the Clear
            // below and can be compared with the rebuilt set.
            var currentAvaileableChars = AvaileableCharacters;
            var items = PlayFabInventoryCtrl.InventorySnapshot;
            _availableCharacters.Clear();
            foreach (var item in items)
            {
                // Only items of the two character classes are owned characters. Assigning by key
                // makes duplicate inventory items of one character collapse into one entry.
                if (item.ItemClass != "character" && item.ItemClass != "characterPremium")
                    continue;

                var newCharacter = new CharacterInstance(item);
                _availableCharacters[newCharacter.id] = newCharacter;
            }

            // Premium users own every premium character in the catalog, whether or not it is in
            // the inventory.
            if (PlayFabPremiumCtrl.UserHasPremium())
            {
                foreach (var character in charactersInfo)
                {
                    if (character.Value.isPremium)
                    {
                        _availableCharacters[character.Key] = new CharacterInstance(character.Key);
                    }
                }
            }

            if (onChangeAvailableCharacters != null)
            {
                // A changed count means a changed set. With equal counts, a missing old id means a
                // swap; for example, {A,B} becoming {A,C} fails on B and raises the event once.
                if (currentAvaileableChars.Count != _availableCharacters.Count)
                {
                    onChangeAvailableCharacters();
                }
                else
                {
                    for (int i = 0; i < currentAvaileableChars.Count; i++)
                    {
                        if (!_availableCharacters.ContainsKey(currentAvaileableChars[i]))
                        {
                            onChangeAvailableCharacters();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces charactersInfo with the character items of catalog "5" that pass the version
        /// check. Add throws on a duplicate id; the catch logs it and keeps the first entry. An
        /// item whose CustomData fails to parse is logged and skipped.
        /// </summary>
        private static void SplitCatalog()
        {
            var catalog = PlayFabCatalogsCtrl.GetCatalog("5");
            charactersInfo.Clear();
            foreach (var items in catalog)
            {
                if (items.ItemClass != "character" && items.ItemClass != "characterPremium")
                    continue;

                try
                {
                    var info = new CharacterInfo(items);
                    if (!info.availableForThisVersion) continue;

                    charactersInfo.Add(info.id, info);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e);
                }
            }
        }

        /// <summary>
        /// Subscribes to static events, so these handlers run for events raised after this
        /// component wakes.
        /// </summary>
        protected void Awake()
        {
            PlayFabCatalogsCtrl.onUpdateCatalog += OnUpdateCatalog;
            PlayFabPremiumCtrl.onChange += UpdateAwailableCharacters;
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnLogOut()
        {
            characterGrantInfo = null;
        }

        /// <summary>
        /// If the data or the "CharacterGrantInfo" key is missing, the previous grant info is kept.
        /// </summary>
        private void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData == null)
            {
                return;
            }
            if (!PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("CharacterGrantInfo"))
            {
                return;
            }

            characterGrantInfo = PlayFabSimpleJson.DeserializeObject<CharacterGrantInfo>(PlayFabUserInfoCtrl.userReadOnlyData["CharacterGrantInfo"].Value);
        }


        protected void OnUpdateCatalog(string catalogName)
        {
            if (catalogName == "5")
            {
                SplitCatalog();
            }
        }

    }
}
