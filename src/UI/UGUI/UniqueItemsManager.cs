/*
 * Keeps a static registry of character-specific unique items, built from PlayFab title data and
 * queried from anywhere. Each component instance subscribes to title-data updates while it exists.
 * On an update it finds the "UniqueItems" entry for its serialized version, clears the shared
 * state, and refills a per-character list of typed item ids plus a flat id list. The static
 * queries filter those lists by type, for one character or across all of them; since the state is
 * static, it outlives the component.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;
using System.Linq;

namespace UI.UGUI
{
	public class UniqueItemsManager : MonoBehaviour
	{
		private const string PlayFabTitleDataUniqueItems = "UniqueItems";
		private const string PlayFabTitleDataUniqueGuns = "guns";
		private const string PlayFabTitleDataUniqueAbilities = "abilities";
		private const string PlayFabTitleDataUniqueItemsVersion = "version";
		private const string PlayFabTitleDataUniqueItemsKey = "items";

        /// <summary>
        /// Returned for a null, empty or unknown character instead of indexing the dictionary,
        /// which would throw.
        /// </summary>
        private static string[] EmptyResult = new string[0];

        private static Func<UniqueItem, bool> allItemsPredicate = item => true;
        private static Func<UniqueItem, bool> onlyGunsPredicate = item => item.Type == UniqueItemType.Gun;
        private static Func<UniqueItem, bool> onlyAbilitiesPredicate = item => item.Type == UniqueItemType.Ability; 

        
		/// <summary>
		/// Maps a character id to its items in title-data order; uniqueItemsCache holds the same
		/// ids flattened and repeats an id listed for several characters.
		/// </summary>
		private static Dictionary<string, List<UniqueItem>> uniqueItems = new Dictionary<string, List<UniqueItem>>();
		private static List<string> uniqueItemsCache = new List<string>();

        [UsedImplicitly]
		[SerializeField]
		private int version = 1;

		private int Version
		{
			get { return version; }
		}

		public static string[] UniqueItems(string character)
		{
		    if (!ValidateCharacter(character)) return EmptyResult;
            return GetUniqueItems(allItemsPredicate, character);
		}

		public static string[] UniqueAbilities(string character)
		{
            if (!ValidateCharacter(character)) return EmptyResult;
            return GetUniqueItems(onlyAbilitiesPredicate, character);
		}

		public static string[] UniqueGuns(string character)
		{
            if (!ValidateCharacter(character)) return EmptyResult;
            return GetUniqueItems(onlyGunsPredicate, character);
		}

        public static string[] UniqueItems()
        {
            return GetUniqueItems(allItemsPredicate);
        }

        public static string[] UniqueAbilities()
        {
            return GetUniqueItems(onlyAbilitiesPredicate);
        }

        public static string[] UniqueGuns()
        {
            return GetUniqueItems(onlyGunsPredicate);
        }

		/// <summary>
		/// Checks the flat list, so it ignores which character owns the item.
		/// </summary>
		public static bool IsUniqueItem(string itemId)
		{
			return uniqueItemsCache.Contains(itemId);
		}

        /// <summary>
        /// Only Gun and Ability items count here; an id filed under any other category is unique
        /// but not reported for the character.
        /// </summary>
        public static bool IsUniqueItemForCurrentCharacter(string itemId)
        {
            string currentCharacter = EquipmentManager.SelectedCharacterId;

            if (!ValidateCharacter(currentCharacter)) return false;

            if (UniqueAbilities(currentCharacter).Contains(itemId)) return true;
            if (UniqueGuns(currentCharacter).Contains(itemId)) return true;

            return false;
        }

        /// <summary>
        /// Returns the first character, in dictionary enumeration order, whose list contains the
        /// id, or null when none does.
        /// </summary>
        public static string GetCharacterIdByUniqueItem(string itemId)
        {
            foreach (var pair in UniqueItemsManager.uniqueItems)
            {
                UniqueItem item = pair.Value.FirstOrDefault(uitem => uitem.ItemId == itemId);
                if (item != null) return pair.Key;
            }

            return null;
        }

        private static bool ValidateCharacter(string characterId)
        {
            if (string.IsNullOrEmpty(characterId) || !uniqueItems.ContainsKey(characterId)) return false;
            return true;
        }

        private static string[] GetUniqueItems(Func<UniqueItem, bool> predicate, string character = null)
        {
            List<string> allItems = new List<string>();

            // A null character merges every character's matches; for example
            // {"hero":{"guns":["g1"],"abilities":["a1"]}} gives ["g1"] for the gun filter and both
            // ids for the all filter.
            if (character == null)
            {
                foreach (string chara in uniqueItems.Keys)
                {
                    IEnumerable<UniqueItem> result = uniqueItems[chara].Where(predicate);
                    allItems.AddRange(result.Select(item => item.ItemId));
                }

                return allItems.ToArray();
            }

            // Callers validate the character first, because an unknown key would throw here.
            return uniqueItems[character].Where(predicate).Select(item => item.ItemId).ToArray();
        }

		private void OnPlayFabTitleDataUpdated()
		{
			var uniqueItemsData = GetVersionOfUniqueItemsInfo(version);
			// When no entry matches the configured version, the error is logged and the data
			// loaded earlier stays in place.
			if (uniqueItemsData == null)
			{
				Debug.LogError("Error while parsing unique items from title data!");
				return;
			}

			RefreshUniqueItemsInfo(uniqueItemsData);
		}

		private void RefreshUniqueItemsInfo(JsonObject uniqueItemsData)
		{
			Clear();

			foreach (string character in uniqueItemsData.Keys)
			{
				// Each character's value has to be a JSON object whose keys are category names.
				var characterUniqueItemsList = GetCharacterUniqueItemsList(uniqueItemsData[character] as JsonObject);
				uniqueItems.Add(character, characterUniqueItemsList);
			}
		}

		private List<UniqueItem> GetCharacterUniqueItemsList(JsonObject characterUniqueItemsJsonObject)
		{
			var characterUniqueItemsList = new List<UniqueItem>();

			foreach (string uniqueItemCategory in characterUniqueItemsJsonObject.Keys)
			{
				var uniqueItemType = GetUniqueItemCategory(uniqueItemCategory);
				var list = characterUniqueItemsJsonObject[uniqueItemCategory] as JsonArray;

				// The foreach casts each array element to string, so a non-string element throws.
				foreach (string itemId in list)
				{
					characterUniqueItemsList.Add(new UniqueItem(uniqueItemType, itemId));
					uniqueItemsCache.Add(itemId);
				}
			}

			return characterUniqueItemsList;
		}

		private JsonObject GetVersionOfUniqueItemsInfo(int neededVersion)
		{
			string strUniqueItems = PlayFabTitleDataCtrl.TitleData[PlayFabTitleDataUniqueItems];
			var uniqueItemsArray = PlayFab.Json.JsonWrapper.DeserializeObject<JsonArray>(strUniqueItems);

			foreach (var obj in uniqueItemsArray)
			{
				int version;
				var jsonobj = obj as JsonObject;
				// The version has to be a JSON string such as "1"; a number or a missing field
				// makes the as-cast null, TryParse fail and the method throw.
				string strVersion = jsonobj[PlayFabTitleDataUniqueItemsVersion] as string;
				if (!int.TryParse(strVersion, out version))
					throw new InvalidCastException("Not valid JSON in UniqueItems");

				// The first entry whose version equals the serialized field wins; later entries
				// with the same version are ignored.
				if (version == neededVersion)
				{
					var items = jsonobj[PlayFabTitleDataUniqueItemsKey] as JsonObject;
					return items;
				}
			}

			return null;
		}

		private void Clear()
		{
			uniqueItems.Clear();
			uniqueItemsCache.Clear();
		}

		private UniqueItemType GetUniqueItemCategory(string categoryName)
		{
			switch (categoryName)
			{
				case PlayFabTitleDataUniqueGuns:
					return UniqueItemType.Gun;
				case PlayFabTitleDataUniqueAbilities:
					return UniqueItemType.Ability;
			}

			// Unrecognized category names become All, which only the unfiltered queries return.
			return UniqueItemType.All;
		}

		[UsedImplicitly]
		private void Awake()
		{
			PlayFabTitleDataCtrl.onTitleDataUpdated += OnPlayFabTitleDataUpdated;
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			PlayFabTitleDataCtrl.onTitleDataUpdated -= OnPlayFabTitleDataUpdated;
		}
	}

	[Serializable]
	public class UniqueItem
	{
		public UniqueItemType Type;
		public string ItemId;

		public UniqueItem(UniqueItemType type, string itemId)
		{
			Type = type;
			ItemId = itemId;
		}
	}
}
