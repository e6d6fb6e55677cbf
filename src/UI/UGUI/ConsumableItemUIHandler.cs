/*
 * A consumable item button that shows how many of the item the player owns and refreshes that
 * count whenever the inventory controller raises onUpdateInventory. When a custom selectable
 * prefab is assigned, selection state is delegated to a child UISelectableHandler instead of the
 * base handler. Selecting the button also tweens its scale to selectedScale. Children are
 * reordered so that background, selection frame, icon and counter draw in that order.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using SolleTia;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI;
using UnityEngine;
using Shared.Models;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class ConsumableItemUIHandler : UIHandler
	{
		[SerializeField]
		public string consumableItemID;

		//For item availeable in character loadout
		[SerializeField] private UISelectableHandler customSelectablePrefab;

		[SerializeField] private Text counterText;

		private UISelectableHandler customSelectable;

		[SerializeField] public float selectedScale = 1.1f;

		private bool _enableCounter = true;

		public override string GetUniqueName()
		{
			return consumableItemID;
		}

		public override void OnClick()
		{
			// Clicks are ignored while a tutorial is in progress.
			if (TutorialManager.IsTutorialInProgress())
			{
				return;
			}
			base.OnClick();
		}

		public void OnSlotAdd()
		{
			EnableCounter = true;
		}

		public void OnGridAdd()
		{
			EnableCounter = true;
		}

		/// <summary>
		/// The setter always calls UpdateCounter, so assigning the current value refreshes the
		/// text.
		/// </summary>
		public bool EnableCounter
		{
			get { return _enableCounter; }
			set
			{
				_enableCounter = value;
				UpdateCounter();
			}
		}

		/// <summary>
		/// A present custom selectable takes over both reading and writing the selection; either
		/// way, the scale tween runs on every set.
		/// </summary>
		public override bool Selection
		{
			get
			{
				return customSelectable ? customSelectable.Selection : base.Selection;
			}
			set
			{
				if(customSelectable)
				{
					customSelectable.Selection = value;
				}
				else
				{
					base.Selection = value;
				}
				ScaleTweenerReplace.Begin(this.gameObject, 0.2f, value ? Vector3.one * selectedScale : Vector3.one);
			}
		}

        protected override void InitSelection()
        {
			if(customSelectablePrefab)
			{
				// An existing child UISelectableHandler is reused; otherwise the prefab is
				// instantiated under this object, which prevents duplicates.
				customSelectable = GetComponentInChildren<UISelectableHandler>() ?? UIHelper.AddChild(gameObject, customSelectablePrefab.gameObject).GetComponent<UISelectableHandler>();
				SetRightSpritesOrder();
			}
        }

        protected override void Awake()
		{
			base.Awake();

			// The subscription is removed in OnDestroy, so a destroyed button no longer receives
			// inventory events.
			PlayFabInventoryCtrl.onUpdateInventory += UpdateCounter;
			InitSelection();
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			PlayFabInventoryCtrl.onUpdateInventory -= UpdateCounter;
		}

		[UsedImplicitly]
        protected void OnEnable()
        {
			// Self-assignment triggers the setter, which refreshes the count after the object has
			// been inactive.
			EnableCounter = EnableCounter;
			SetRightSpritesOrder();
		}

		private void UpdateCounter()
		{
			// A disabled counter hides the text and skips the inventory lookup.
			counterText.enabled = _enableCounter;
			if (!_enableCounter)
			{
				return;
			}

			var count = PlayFabInventoryConsumableItems.ItemCount(consumableItemID);

			counterText.text = count.ToString();
		}

		/// <summary>
		/// Uses sibling order 0 to 3 so that later children draw over earlier ones; any of the
		/// named children that is missing is skipped.
		/// </summary>
		private void SetRightSpritesOrder()
        {
			var back = transform.Find("Background-Back");
			var sprite = transform.Find("Sprite");
			var select = customSelectable != null ? customSelectable.transform : null;
			var text = counterText.transform;
			if (back != null)
			{
				back.SetSiblingIndex(0);
            }
			if (select != null)
			{
				select.SetSiblingIndex(1);
            }
			if (sprite != null)
			{
				sprite.SetSiblingIndex(2);
            };
			if (text != null)
			{
				text.SetSiblingIndex(3);
            }
        }
	}
}
