/*
 * Fills in missing equipment for characters that lack enough abilities, guns or other slots, then
 * saves all of them in one batch. SaveEquipmentFullPart gets the character ids from
 * GetAllUnequipedCharacters and starts from each character's stored Equipment, keyed "<id>-equip",
 * or from a new one. It then tops up abilities, the gun/reinforcement/tower slots and consumables,
 * and passes the whole list to PlayFabEquipmentCtrl.SaveGroupOfEquipment. The instance path stores
 * a callback and a loading object through SetEquipmentSetter, and AutoFillEquipment hands them to
 * the static method. The loading object is shown at the start and hidden only inside the save
 * callback, after the caller's callback has run.
 */
using UnityEngine;
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using JetBrains.Annotations;

namespace UI.UGUI
{
	/// <summary>
	/// If the player hasn't placed all necessary skills in any character, this solve the problem, set random skills in the not fully equiped character. *depreciated* 
	/// </summary>
	public class AutoEquipmentSetter : MonoBehaviour
	{
		/// <summary>
		/// When true, AutoFillEquipment destroys this GameObject as soon as the save has been
		/// started, without waiting for the save callback.
		/// </summary>
		[SerializeField]
		private bool DestroyOnFill = true;

		/// <summary>
		/// Call back after fill equipment
		/// </summary>
		private System.Action CallBack { get; set; }

		/// <summary>
		/// Timer showing the loading process
		/// </summary>
		private GameObject LoadingObject { get; set; }

		/// <summary>
		///	Autofiller method
		/// </summary>
		public void AutoFillEquipment()
		{
			// SetEquipmentSetter must run first, or CallBack and LoadingObject are null; both are
			// used through null-conditional calls, so nothing is shown or invoked.
			SaveEquipmentFullPart(CallBack, LoadingObject);

			if (DestroyOnFill)
			{
				// The save callback captures only the action and the loading object, not this
				// component, so it can still run after this object is destroyed.
				Destroy(gameObject);
			}
		}

		/// <summary>
		/// Set full equipment for each character
		/// </summary>
		public static void SaveEquipmentFullPart(System.Action newCall, GameObject loadingObject)
		{
			loadingObject?.SetActive(true);
			var characters = GetAllUnequipedCharacters();
			var equipments = new List<Equipment>();
			foreach (var character in characters)
			{
				var charEquip = new Equipment();
				var equipKey = character + "-equip";
				if (PlayFabEquipmentCtrl.CharactersEquipments.ContainsKey(equipKey))
				{
					charEquip = PlayFabEquipmentCtrl.CharactersEquipments[equipKey];
				}

				if (string.IsNullOrEmpty(charEquip.characterId))
				{
					charEquip.characterId = character;
				}

				//Only 3 default abilities and 1 gun
				if (charEquip.abilities == null || charEquip.abilities.Length < 3)
				{
					var abils = new List<string>();

					var uniqueAbilities = UniqueItemsManager.UniqueAbilities(character);
					foreach (var ability in uniqueAbilities)
					{
						abils.Add(ability); 
					}

					var abilities = GameButtonPrefabs.CommonAbilities;
					// The integer Random.Range excludes its upper bound, so the index always falls
					// inside the array.
					var randomAbilityBtn = abilities[Random.Range(0, abilities.Length)];
					var randomAbility = randomAbilityBtn.name;
					// Ability ids are taken from the button prefab names with "Button_" removed.
					randomAbility = randomAbility.Replace("Button_", string.Empty);

					// The random pick is used only if the player owns it and it shows as unlocked;
					// otherwise the first common ability is used.
					if (UnlockableItemsManager.PlayerHasItem(randomAbility) &&
						UnlockableItemsManager.FrontendStateForUnlockableItemWithId(randomAbility) == UnlockableItemFrontendState.ItemUnlocked)
					{
						abils.Add(randomAbility);
					} 
					else
					{
						abils.Add(abilities[0].name.Replace("Button_", string.Empty));
					}
					charEquip.abilities = abils.ToArray();
				}

				// Level 4 or higher allows 4 slots, lower levels allow 2. Guns, reinforcement and
				// towers all count toward this limit, and GetAllUnequipedCharacters uses the same
				// rule.
				var spellsLimit = PlayFabUserInfoCtrl.currentLevel >= 4 ? 4 : 2;
				// Null arrays become empty so the Length sums below can be computed.
				if (charEquip.guns == null) charEquip.guns = new string[0];
				if (charEquip.towers == null) charEquip.towers = new string[0];
				if (charEquip.reinforcement == null) charEquip.reinforcement = new string[0];
				charEquip.characterId = character;

				var sum = charEquip.reinforcement.Length + charEquip.towers.Length + charEquip.guns.Length;
				if (sum < spellsLimit)
				{
					// At the 2-slot limit the guns are replaced outright by GenerateGuns. At 4
					// slots the steps are: regenerate guns if fewer than 2, add
					// "reinforce-support" if none, then set "Type_Ground" towers if still short.
					// Example at level 5 with 1 gun and nothing else: sum 1 < 4; if GenerateGuns
					// returns two ids the sum is 2, reinforcement makes 3, towers make 4.
					if (spellsLimit == 2)
					{
						charEquip.guns = GenerateGuns(character).ToArray();
					} 
					else if (spellsLimit > 2)
					{
						if (charEquip.guns.Length < 2)
						{
							charEquip.guns = GenerateGuns(character).ToArray();
						}

						sum = charEquip.reinforcement.Length + charEquip.towers.Length + charEquip.guns.Length;
						if (sum < spellsLimit)
						{
							if (charEquip.reinforcement.Length < 1)
							{
								charEquip.reinforcement = new[] {"reinforce-support"};
							}

							sum = charEquip.reinforcement.Length + charEquip.towers.Length + charEquip.guns.Length;
							if (sum < spellsLimit)
							{
								charEquip.towers = new[] {"Type_Ground"};
							}
						}
					}
				}

				if (charEquip.clothes == null) charEquip.clothes = new string[0];

				// Default consumables are applied only when the list is null or empty.
				if (charEquip.consumableItems == null || charEquip.consumableItems.Length == 0)
				{
					charEquip.consumableItems = new[]
					{
						"CI-Heal", 
						"CI-Rokets"
					};
				}
				equipments.Add(charEquip);
			}

			// All characters are saved in one call. Inside the callback, the caller's action runs
			// before the loader is hidden.
			PlayFabEquipmentCtrl.SaveGroupOfEquipment(equipments, () =>
			{
				newCall?.Invoke();
				loadingObject?.SetActive(false);
			});
		}

		/// <summary>
		/// Setup autoequiper
		/// </summary>
		/// <param name="newAction">Callback action</param>
		/// <param name="loadingObject">The timer</param>
		public void SetEquipmentSetter(System.Action newAction, GameObject loadingObject)
		{
			CallBack = newAction;
			LoadingObject = loadingObject;
		}

		/// <summary>
		/// Generate default guns for equiping
		/// </summary>
		/// <param name="character">The unequiped character</param>
		/// <returns>Guns id's</returns>
		private static List<string> GenerateGuns(string character)
		{
			// Builds the wanted item ids (the character's unique guns plus "Gun-Sword") and maps
			// each to the first owned "Gun" instance with that ItemId. It returns instance ids,
			// not item ids. Ids missing from the inventory are dropped, so the list can be shorter
			// than requested or empty.
			var listStr = new List<string>();

			//Some characters necessaryly need few guns
			var uniqueGuns = UniqueItemsManager.UniqueGuns(character);
			foreach (var gun in uniqueGuns)
			{
				listStr.Add(gun);
			}

			// The default default gun to equip
			const string defaultBasicCharacterItem = "Gun-Sword";
			listStr.Add(defaultBasicCharacterItem);

			var listStrTemp = new List<string>();
			foreach (var item in listStr)
			{
				foreach (var itemInstance in PlayFabInventoryCtrl.GetItemsByClass("Gun"))
				{
					if (itemInstance.ItemId == item)
					{
						listStrTemp.Add(itemInstance.ItemInstanceId);
						break;
					}
				}
			}

			return listStrTemp;
		}

		/// <summary>
		/// Find all character with free space in the equipment
		/// </summary>
		/// <returns>Unequiped list</returns>
		private static List<string> GetAllUnequipedCharacters()
		{
			// Collects from three sources, in order: available characters with no equipment entry
			// (checked only when the counts differ), rotation characters with no entry, and
			// entries with fewer than 3 abilities, no guns, or fewer slots than the level limit.
			var charactersUnequiped = new List<string>();

			//Adding parts of unequipted characters
			if (PlayFabEquipmentCtrl.CharactersEquipments.Count != PlayFabCharacterCtrl.AvaileableCharacters.Count)
			{
				foreach (var character in PlayFabCharacterCtrl.AvaileableCharacters)
				{
					var isAdded = false;
					foreach (var characterEquipments in PlayFabEquipmentCtrl.CharactersEquipments)
					{
						if (characterEquipments.Value.characterId == character)
						{
							isAdded = true;
							break;
						}
					}
					if (!isAdded)
					{
						AddNewElement(charactersUnequiped, character);
					}
				}
			}

			//Adding unequipted characters to rotation
			foreach (var characterRot in PlayFabHeroRotationCtrl.Instance.RotationCharacters)
			{
				var isAdded = false;
				foreach (var characterEquipments in PlayFabEquipmentCtrl.CharactersEquipments)
				{
					if (characterEquipments.Value.characterId == characterRot)
					{
						isAdded = true;
						break;
					}
				}
				if (!isAdded)
				{
					AddNewElement(charactersUnequiped, characterRot);
				}
			}

			// Gets all unequiped characters
			foreach (var equip in PlayFabEquipmentCtrl.CharactersEquipments)
			{
				if (equip.Value.abilities.Length < 3)
				{
					AddNewElement(charactersUnequiped, equip.Value.characterId);
				} 
				else if (equip.Value.guns.Length <= 0)
				{
					AddNewElement(charactersUnequiped, equip.Value.characterId);
				}
				else
				{
					var sum = equip.Value.reinforcement.Length + equip.Value.towers.Length + equip.Value.guns.Length;
					var spLimit = PlayFabUserInfoCtrl.currentLevel >= 4 ? 4 : 2;
					if (sum < spLimit)
					{
						AddNewElement(charactersUnequiped, equip.Value.characterId);
					}
				}
			}
			return charactersUnequiped;
		}

		/// <summary>
		/// Add unavailable characters
		/// </summary>
		/// <param name="list">List of unavailable characters</param>
		/// <param name="element">Checking the element</param>
		/// <returns>Characters that should be added</returns>
		private static List<string> AddNewElement(List<string> list, string element)
		{
			// Only characters in the rotation or the available list are accepted, and duplicates
			// are skipped. The same list is mutated and returned, and callers ignore the return
			// value.
			if (PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(element) || PlayFabCharacterCtrl.AvaileableCharacters.Contains(element))
			{
				if (!list.Contains(element))
					list.Add(element);
			}
			return list;
		}
    }
}
