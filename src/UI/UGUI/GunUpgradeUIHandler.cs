/*
 * A perk upgrade card that holds an upgrade catalog item id and the inventory instances stacked on
 * it. It shows a count label, a universal weapon sprite and a perk icon. Instances are added,
 * removed or cleared by callers, and each change recomputes the counter. Static helpers read
 * upgrade data from the "chests" catalog: the perk duration, whether a gun can take the perk, and
 * the step-wise growth of a stat.
 */
using System;
using SolleTia;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using PlayFab.Json;
using Shared.Models;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class GunUpgradeUIHandler : UIHandler
	{
		public const string WEAPON_ID = "WeaponId";
		public const string UPGRADE_TYPE = "UpgradeType";
		public const string DURATION = "Duration";
		public const string PERK_VALUE = "PerkValue";

		public const string WEAPON_ID_UNIVERSAL = "UniversalUpgrade";

		[SerializeField] protected Transform weponSpritePos;
		[SerializeField] protected Transform perkPos;
		[SerializeField] protected GameObject iconDamage;
		[SerializeField] protected GameObject iconReloading;
		[SerializeField] protected GameObject iconClipSize;
		[SerializeField] protected GameObject iconStamina;
		[SerializeField] protected Text countLabel;

		private string _itemId;
		private GameObject _weponSprite;
		private GameObject _perkSprite;

		private bool cardPreview;

		private List<ItemInstance> _itemInstances = new List<ItemInstance>();

		public string ItemId
		{
			get { return _itemId; }
		}
		
		/// <summary>
		/// Returns the id of the first held instance, or an empty string with an error log when
		/// none are held.
		/// </summary>
		public string GetFreeItemInstanceId()
		{
			if (_itemInstances.Count <= 0)
			{
				Debug.LogError("Hasn't upgrade instance!");
				return string.Empty;
			}
			foreach (var itemInstance in _itemInstances)
			{
					return itemInstance.ItemInstanceId;
			}

			return string.Empty;

		}

		public bool ContainsItemInstanceId(string id)
		{
			return _itemInstances.Find(x => x.ItemInstanceId == id) != null;
		}

		public void AddItemInstanceId(ItemInstance item)
		{
			if (item == null)
			{
				return;
			}
			_itemInstances.Add(item);
			UpdateCounter();
		}

		public void RemoveItemInstanceId(string id)
		{
			_itemInstances.RemoveAll(x => x.ItemInstanceId == id);
			UpdateCounter();
		}

		public void ClearItemInstanceIds()
		{
			_itemInstances.Clear();
			UpdateCounter();
		}

		/// <summary>
		/// Replaces any held instances with the single given one. The graphics are updated only
		/// when the item exists in the "chests" catalog.
		/// </summary>
		public void SetUpgrade(string itemId, ItemInstance itemInstance)
		{
			_itemId = itemId;
			_itemInstances.Clear();
			if (itemInstance != null)
			{
				_itemInstances.Add(itemInstance);
			}
			UpdateCounter();

			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId);
			if (catalogItem == null)
			{
				return;
			}

			var jsonObj = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);

			UpdateGraphic(catalogItem.ItemId, jsonObj);
		}

		public void ShowCountForce(int count)
        {
			countLabel.enabled = true;
			countLabel.text = "x" + count;
        }

		public void RefreshCounter()
		{
			UpdateCounter();
		}

		public bool CardPreview
		{
			get { return cardPreview; }
			set
			{
				cardPreview = value;
				// In preview mode the count label's GameObject is hidden, and UpdateCounter also
				// disables it.
				countLabel.gameObject.SetActive(!value);
			}
		}

		/// <summary>
		/// Instances with RemainingUses add that number; the others count as one. For example, 3
		/// uses plus one instance without uses gives "x4". The label is shown only when the total
		/// is above 1.
		/// </summary>
		private void UpdateCounter()
		{
			if(_itemInstances.Count <= 0 || CardPreview)
			{
				countLabel.enabled = false;
				return;
			}

			var counter = 0;
			foreach (var itemInstance in _itemInstances)
			{
				if (itemInstance.RemainingUses.HasValue)
				{
					counter += itemInstance.RemainingUses.Value;
				}
				else
				{
					counter++;
				}
				
			}

			countLabel.enabled = counter > 1;
			countLabel.text = "x" + counter;
		}

		/// <summary>
		/// Hides the damage, reload and clip icons, then replaces both child sprites: the universal
		/// weapon sprite and the perk icon for itemId.
		/// </summary>
		protected void UpdateGraphic(string itemId, JsonObject castomData)
		{
			iconDamage.SetActive(false);
			iconReloading.SetActive(false);
			iconClipSize.SetActive(false);

			if (_weponSprite != null)
			{
				Destroy(_weponSprite);
			}
			_weponSprite = UIHelper.AddChild(weponSpritePos.gameObject, GameButtonPrefabs.WeaponIdToGunSprite(WEAPON_ID_UNIVERSAL));

			if (_perkSprite != null)
			{
				Destroy(_perkSprite);
			}
			_perkSprite = UIHelper.AddChild(perkPos.gameObject, GameButtonPrefabs.PerkIdToButton(itemId));
		}

		public GameObject GetIconPrefab()
		{
			return GameButtonPrefabs.PerkIdToButton(_itemId);
		}

		/// <summary>
		/// Returns the Duration field from the item's catalog CustomData, or 0 when the item is not
		/// in the "chests" catalog.
		/// </summary>
		public static int GetPerkDuration(string UpgradeItemId)
		{
			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", UpgradeItemId);
			if (catalogItem == null)
			{
				return 0;
			}
			var jsonObj = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
			return Convert.ToInt32(jsonObj[DURATION]);
		}

		/// <summary>
		/// Adds one of range-1 equal steps between min and max and clamps at max in either
		/// direction. For example, a value of 10 with range 5, min 10 and max 30 becomes 15.
		/// </summary>
		public static float UpgradeParam(float currentValue, int range, float min, float max)
		{
			currentValue += (max - min)*1.0f/(range - 1);

			if (max > min && currentValue >= max)
			{
				return max;
			}

			if (max < min && currentValue <= max)
			{
				return max;
			}

			return currentValue;
		}

		/// <summary>
		/// Valid only if the player owns the gun, the gun has at least one perk slot, and the
		/// upgrade's catalog id is among the prototype's available perks.
		/// </summary>
		public static bool UpgradeIsValidFor(string UpgradeItemId, string gunClass)
		{
			var gun = PlayFabInventoryGuns.GetGunModelByPrototype(gunClass);
			if (gun == null || gun.PerksCount <= 0)
			{
				return false;
			}

			var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", UpgradeItemId);
			if (catalogItem == null)
			{
				return false;
			}

			return gun.prototype.AvailablePerks.Contains(catalogItem.ItemId);
		}
	}
	}
