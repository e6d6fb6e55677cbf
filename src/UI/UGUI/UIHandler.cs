/*
 * Drives one selectable item button in the menus. It locks the button until the player reaches the
 * item's unlock level and tints it grey while locked. For the four unlockable item kinds it also
 * shows an overlay that follows the backend unlock state: locked pad, buy object, unlocking glow
 * and countdown, or level badge. Awake wires the child objects, applies the level lock, builds the
 * overlay and level block, then reads the backend state. Update polls that state each frame and
 * reconfigures only when it changes. The preview modes set flags that keep the lock and overlay
 * hidden.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{


    public class UIHandler : UIClickHandler, IUISelectable, IEquipmentScrollPreviewHandler
    {
        /// <summary>
        /// Appended to the shown level in RefreshItemLevel, and 15 is also the clamp ceiling there,
        /// so the badge reads from "1/15" to "15/15".
        /// </summary>
        private const string MaxLevelString = "/15";

        public GameObject ScrollPreview
        {
            get { return scrollPreviewPrefab; }
        }

        [UsedImplicitly]
        [SerializeField] public AdditionalDescription[] additionalDescriptions;

        //Equipement Fields
        [SerializeField] public Transform levelHolder;
        [SerializeField] public Transform graphicHolder;

        /// <summary>
        /// Assigned only by InitLevelBlock; while it is null, RefreshItemLevel writes no text.
        /// </summary>
        private Text levelText;

        /// <summary>
        /// Fallback unlock level, used by GetUnlockLevel when the catalog has no entry for this
        /// item or the entry is a character type.
        /// </summary>
        public int unlockLevel;

        #region Prefab Properties

        /// <summary>
        /// The sprite that represent the selection state of the UIHandler.
        /// </summary>
        public Image selectionSprite;

        /// <summary>
        /// The sprite that represents the UIHandler in the screen.
        /// The parent should be the gameObject attached to the UIHandler.
        /// </summary>
        public Image sprite;

        #endregion

        #region Prefab Childs

        /// <summary>
        /// This gameObject should be the brother of <code>selectionSprite</code> and
        /// be inactive upon creation.
        /// </summary>
        protected GameObject lockSprite;

        /// <summary>
        /// Label that show the unlock level of this UIHandler.
        /// The gameObject,  is the child of <code>lockSprite</code>.
        /// </summary>
        protected Text levelLockLabel;

        #endregion

		public bool DontShowLevelAndTimer;

		public Transform selectionHolder;

		public Transform lockHolder;

        /// <summary>
        /// Last backend state seen. Update compares against it, so ConfigureState runs only on a
        /// transition.
        /// </summary>
        protected UnlockableItemFrontendState currentUnlockItemState;

        /// <summary>
        /// Set before ConfigureForPreview by ConfigureForExternalPreview. It stops Update entirely
        /// and makes the preview always count as unlocked.
        /// </summary>
        protected bool _externalPreview;
        /// <summary>
        /// Set by ConfigureForPreview. While set, the lock, pad, buy object, glow and level badge
        /// stay hidden, and the background uses the enabled colour.
        /// </summary>
        protected bool _preview;

		//ths one is for to stop updating asynchronous request
		private bool _requestInProgress;

        /// <summary>
        /// When false, InitLevelLockedState skips the player-level comparison and treats the item
        /// as unlocked.
        /// </summary>
        public bool autoLock = true;

		private bool _unlocked = true;

        /// <summary>
        /// Mid grey assigned to Image.color, which multiplies the sprite, so locked items show at
        /// half brightness.
        /// </summary>
        protected static readonly Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
        protected static readonly Color enabledColor = Color.white;

        [SerializeField]
        protected GameObject scrollPreviewPrefab;

        /// <summary>
        /// Upgrade data cached by UpdateUpgradableItem. Update and ConfigureState read its
        /// TimeToActivate to detect a pending upgrade.
        /// </summary>
        private CharacteristicsValue itemCharacteristicValue;

        public virtual void InitGraphic(GameObject spritePrefab)
        {
            if (sprite != null)
                Destroy(sprite.gameObject);
        }

        /// <summary>
        /// Order matters here. The lock children must be found before InitLevelLockedState writes
        /// the label, and the overlay and level block must exist before UpdateUpgradableItem calls
        /// ConfigureState and RefreshItemLevel, which use them.
        /// </summary>
        protected virtual void Awake()
        {
            if (lockSprite == null)
            {
                Transform transformTemp = transform.Find("Lock");
                if (transformTemp != null)
                    lockSprite = transformTemp.gameObject;
            }

            if (levelLockLabel == null)
            {
                Transform transformTemp = transform.Find("Lock/LockLabel");
                if (transformTemp != null)
                    levelLockLabel = transformTemp.GetComponent<Text>();
            }

            // Runs before any preview method can set its flags, so a preview item still gets
            // level-locked here. ConfigureForPreview then overrides it.
            InitLevelLockedState();

            if(IsPlayerUnlockableItem())
            {
                InitUnlockItemOverlay();
            }

            SetSortingName();

			InitLevelBlock ();

			UpdateUpgradableItem ();


        }

        /// <summary>
        /// The lock label shows the level after the unlock level: an unlock level of 4 with the
        /// player at 3 locks the item and shows "5". The tutorial state unlocks every item
        /// regardless of level. Assigning LevelUnlocked fires its setter, which updates the lock
        /// sprite and background.
        /// </summary>
        public void InitLevelLockedState()
        {
            if (_externalPreview || _preview)
                return;
            
            var shouldUnlock = true;
            if (autoLock)
            {
                var currentLevel = PlayFabUserInfoCtrl.currentLevel;

                shouldUnlock = currentLevel >= GetUnlockLevel();

                if (lockSprite != null && levelLockLabel != null && !shouldUnlock)
                {
                    levelLockLabel.text = (GetUnlockLevel() + 1).ToString();
                }
            }

            if ((GameState.activeState == GameState.State.Tutorial))
            {
                shouldUnlock = true;
            }

            LevelUnlocked = shouldUnlock;
        }

        /// <summary>
        /// Creates the selection sprite only when none exists and a holder is assigned. The new
        /// sprite's active state copies the current Selection value, so a selection made before it
        /// existed is still shown.
        /// </summary>
        protected virtual void InitSelection()
		{
			if (selectionSprite == null && selectionHolder != null)
			{
				GameObject selection = UIHelper.AddChild(selectionHolder, GameButtonPrefabs.SelectionSprite);
				selectionSprite = selection.GetComponent<Image>();
				selectionSprite.gameObject.SetActive(Selection);
			}
		}

        protected virtual void Start()
        {
			InitSelection();
            // Reassigning the same value reruns the setter's side effects, so the lock sprite and
            // tint reflect any state set between Awake and Start.
            LevelUnlocked = LevelUnlocked;

            ConfigureOverlaySiblings();


        }

        /// <summary>
        /// Reparents the unlocking glow under this object at sibling index 1. UGUI draws later
        /// siblings on top, so the glow sits above the first child and below the rest.
        /// </summary>
        private void ConfigureOverlaySiblings()
        {
            var thisGameObj = gameObject;

            var parent = thisGameObj.transform;
            if(playerUnlockingSelectionObject != null)
            {
                playerUnlockingSelectionObject.transform.SetParent(parent);
                playerUnlockingSelectionObject.transform.SetSiblingIndex(1);
            }
        }

        /// <summary>
        /// Refreshes the cached upgrade data, applies the current unlock state, then rebuilds the
        /// level badge text. Update calls it again once a pending upgrade's activation time has
        /// passed.
        /// </summary>
        public void UpdateUpgradableItem()
        {
            var itemId = GetUniqueName();
            var item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
            itemCharacteristicValue = item;

            var itemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(itemId);
            ConfigureState(itemState);
            RefreshItemLevel(itemId);
        }

        /// <summary>
        /// Polls every frame. External previews skip all of it. Weapons look up their state by
        /// GunId and other items by GetUniqueName.
        /// </summary>
        protected virtual void Update()
        {
            if (_externalPreview)
                return;

			if (DontShowLevelAndTimer && unlockTimeoutLabel != null && unlockTimeoutLabel.gameObject.activeSelf)
			{
				unlockTimeoutLabel.gameObject.SetActive(false);
			}

            if (IsPlayerUnlockableItem())
            {
                string unlockableItemId = (this as WeaponUIHandler)?.GunId ?? GetUniqueName();
                var unlockState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(unlockableItemId);
                if (currentUnlockItemState != unlockState)
                {
                    currentUnlockItemState = unlockState;
                    ConfigureState(unlockState);
                }

                // The countdown shows the remaining unlock time, which the backend gives in
                // seconds, formatted as a TimeSpan.
                if (unlockState == UnlockableItemFrontendState.ItemUnlocking)
                {
                    int timeout = UnlockableItemsManager.RemainingTimeoutForUnlockableItemWithId(GetUniqueName());
                    TimeSpan time = TimeSpan.FromSeconds(timeout);
                    unlockTimeoutLabel.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(time);
                }

                // A default DateTime means no upgrade is pending. Once the activation time is
                // behind server time, the item is reloaded, which also bumps the badge. Until then
                // the label shows the remaining time. It is written after the unlock countdown, so
                // it wins when both apply.
                if(itemCharacteristicValue != null)
                {
                    if(itemCharacteristicValue.TimeToActivate != default(DateTime))
                    {
                        if (itemCharacteristicValue.TimeToActivate < PlayFabCtrl.ServerTime)
                        {
                            UpdateUpgradableItem();
                        }
                        else
                        {
                            var diff = itemCharacteristicValue.TimeToActivate - PlayFabCtrl.ServerTime;
                            unlockTimeoutLabel.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(diff);
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// Prefixes the unlock level, padded to four digits, so level 7 gives "0007" followed by
        /// the unique name. Ordinal ordering of the names then follows unlock level for levels up
        /// to 9999.
        /// </summary>
        public virtual void SetSortingName()
        {
            gameObject.name = GetUnlockLevel().ToString("0000") + GetUniqueName(); 
        }

        protected bool _selection = false;
        /// <summary>
        /// For unlockable items the setter makes sure the overlay exists and re-reads the backend
        /// state. It toggles or creates the selection sprite, and shows or hides the glow only
        /// while the item is unlocking. Other items only toggle the selection sprite.
        /// </summary>
        public virtual bool Selection
        {
            get { return _selection; }
            set
            {
                _selection = value;
                
                if(IsPlayerUnlockableItem())
                {
                    if (playerUnlockingSelectionObject == null)
                        InitUnlockItemOverlay();

                    currentUnlockItemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GetUniqueName());

                    if (selectionSprite != null)
                    {
                        selectionSprite.gameObject.SetActive(value);
                    }
                    else
                    {
                        InitSelection();
                    }

                    if (currentUnlockItemState == UnlockableItemFrontendState.ItemUnlocking && playerUnlockingSelectionObject != null)
                    {
                        playerUnlockingSelectionObject.gameObject.SetActive(value);
                    }

                    ConfigureButtonBackground();
                }
                else
                {
                    if (selectionSprite != null)
                    {
                        selectionSprite.gameObject.SetActive(value);
                    }
                    else
                    {
                        InitSelection();
                    }
                }
            }
        }

        /// <summary>
        /// Reuses an existing "unlock_overlay" child, or instantiates one and gives it that name so
        /// later lookups, including ConfigureForPreview, find it. The glow is looked up inside the
        /// overlay first, then as a direct child of this object. The glow, the countdown label and
        /// any newly created buy object start hidden until ConfigureState decides.
        /// </summary>
        protected void InitUnlockItemOverlay()
        {
            GameObject prefabToUse;
            var insideTransf = gameObject.transform.Find("unlock_overlay");
            if(insideTransf != null)
            {
                prefabToUse = insideTransf.gameObject;
            }
            else
            {
                prefabToUse = UIHelper.AddChild(gameObject, GameButtonPrefabs.UnlockItemOverlay);
                prefabToUse.name = "unlock_overlay";
            }

            var unlockingSelectionObj = prefabToUse.transform.Find("UnlockingSelectionGlow");
            if(unlockingSelectionObj == null)
            {
                unlockingSelectionObj = transform.Find("UnlockingSelectionGlow");
            }
            if (unlockingSelectionObj != null)
            {
                playerUnlockingSelectionObject = unlockingSelectionObj.gameObject;
            }

            var unlockingTimeOutLabelObj = prefabToUse.transform.Find("UnlockingTimeoutLabel");
            if (unlockingTimeOutLabelObj != null)
            {
                unlockTimeoutLabel = unlockingTimeOutLabelObj.gameObject.GetComponent<Text>();
            }

            var padObj = prefabToUse.transform.Find("lockedPad");
            if (padObj != null)
            {
                playerUnlockPadObject = padObj.gameObject;
            }

            var buyEquipObjTransf = gameObject.transform.Find("BuyEquipItemObject");
            if(buyEquipObjTransf == null)
            {
                var prefabToUseBuy = UIHelper.AddChild(gameObject, GameButtonPrefabs.BuyEquipItemObject);
                prefabToUseBuy.name = "BuyEquipItemObject";
                playerBuyEquipItemObject = prefabToUseBuy;
            }


            playerUnlockingSelectionObject.SetActive(false);
            unlockTimeoutLabel.gameObject.SetActive(false);
            if(playerBuyEquipItemObject != null)
                playerBuyEquipItemObject.gameObject.SetActive(false);

        }

        /// <summary>
        /// In any in-game state, or the FinisBoard state, the lock sprite is always hidden. In
        /// either preview mode it is left as it is. Otherwise it is shown exactly when the item is
        /// locked. The background colour is recomputed on every assignment.
        /// </summary>
        public bool LevelUnlocked
        {
            get { return _unlocked; }
            set
            {
                _unlocked = value;
                if (lockSprite != null)
                {
                    if(GameState.AnyIngameState() || GameState.activeState == GameState.State.FinisBoard)
                    {
                        lockSprite.SetActive(false);
                    }
                    else if(!_externalPreview && !_preview)
                    {
                        lockSprite.SetActive(!_unlocked);
                    }
                    
                }
                ConfigureButtonBackground();
            }
        }

        /// <summary>
        /// Unlocks before setting _preview so that the setter can still hide the lock sprite. For
        /// unlockable items it hides the overlay, lock, level badge and buy object and removes any
        /// new-item mark. It then recomputes LevelUnlocked, which now only affects the tint:
        /// external previews count as unlocked, and others compare the player level with the unlock
        /// level.
        /// </summary>
        public virtual void ConfigureForPreview()
        {
            LevelUnlocked = true;
            autoLock = false;
            _preview = true;

            if(IsPlayerUnlockableItem())
            {
                var insideTransf = gameObject.transform.Find("unlock_overlay");
                if (insideTransf != null)
                {
                    insideTransf.gameObject.SetActive(false);
                }

                if (lockSprite != null)
                {
                    lockSprite.gameObject.SetActive(false);
                }

                if (levelHolder != null)
                {
                    levelHolder.gameObject.SetActive(false);
                }

                var buyEquipObjTransf = gameObject.transform.Find("BuyEquipItemObject");
                if (buyEquipObjTransf != null)
                {
                    buyEquipObjTransf.gameObject.SetActive(false);
                }

                RemoveNewUnlockedItemMark();

                LevelUnlocked = _externalPreview || !(PlayFabUserInfoCtrl.currentLevel < GetUnlockLevel());

            }

            ConfigureButtonBackground();
        }

        public virtual void ConfigureForExternalPreview()
        {
            // Must be set before ConfigureForPreview so that its final LevelUnlocked evaluation
            // yields true.
            _externalPreview = true;
            ConfigureForPreview();
        }

		/// <summary>
		/// Reapplies the backend state unconditionally, unlike Update, which reacts only to
		/// changes.
		/// </summary>
		public void UpdateUnlockableItemState()
		{
            if (IsPlayerUnlockableItem())
            {
                string unlockableItemId = (this as WeaponUIHandler)?.GunId ?? GetUniqueName();
                currentUnlockItemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(unlockableItemId);
                ConfigureState(currentUnlockItemState);
            }
		}

        public bool HasNewUnlockedItemMark()
        {
            // The default GetComponentsInChildren overload skips inactive objects, so only marks
            // on active objects count.
            var results = GetComponentsInChildren<NewItemUIHandler>();
            return results.Length > 0;
        }

        public void RemoveNewUnlockedItemMark()
        {
            // Destroys the whole mark objects. Unity defers Destroy to the end of the frame, so
            // HasNewUnlockedItemMark can still return true during the same frame.
            var results = GetComponentsInChildren<NewItemUIHandler>();
            foreach (var item in results)
            {
                Destroy(item.gameObject);
            }
        }

        /// <summary>
        /// While a request is pending, ConfigureState hides the glow, pad, buy object and level
        /// badge. Calling this again with false restores them for the current state.
        /// </summary>
        public void SetWaitingForRequest(bool requestInProgress)
        {
            if (IsPlayerUnlockableItem())
            {
                _requestInProgress = requestInProgress;
                currentUnlockItemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GetUniqueName());
                ConfigureState(currentUnlockItemState);
            }
        }

		public void SetUnlockText(string text)
		{
			if (levelLockLabel == null) return;
			levelLockLabel.text = text;
		}

        /// <summary>
        /// By default, the object's name. WeaponUIHandler returns GunId instead.
        /// </summary>
        public virtual string GetUniqueName()
        {
            return name;
        }

        #region Instaced Overlay

        /// <summary>
        /// Only these four subclasses get the backend-driven overlay, the level badge and
        /// state-based tinting. Every other UIHandler relies only on the level lock.
        /// </summary>
        public bool IsPlayerUnlockableItem()
        {
            return this is AbilityUIHandler ||
                   this is TowerUIHandler ||
                   this is ReinforcementUIHandler ||
                   this is WeaponUIHandler;
        }

        /// <summary>
        /// Each overlay element maps to one backend state. The glow shows while unlocking and the
        /// pad while locked. The buy object shows when the item is available to buy, and the level
        /// badge when it is unlocked. Pending requests and preview modes suppress them.
        /// </summary>
        private void ConfigureState(UnlockableItemFrontendState state)
        {
			if (IsPlayerUnlockableItem())
			{

				if (!(_preview || _externalPreview) && lockSprite != null)
				{
                    lockSprite.SetActive(state == UnlockableItemFrontendState.ItemLockedByLevel);
				}

				var showSelectionOfUnlocking = Selection && !_requestInProgress && !_preview;

                playerUnlockingSelectionObject.SetActiveSafe(showSelectionOfUnlocking && state == UnlockableItemFrontendState.ItemUnlocking);
				playerUnlockPadObject.SetActiveSafe(!_requestInProgress && !_preview && state == UnlockableItemFrontendState.ItemLocked);
				playerBuyEquipItemObject.SetActiveSafe(!_requestInProgress && !_preview && state == UnlockableItemFrontendState.ItemAvailableToBuy);
				levelHolder.gameObject.SetActiveSafe(!_preview && !_externalPreview && !_requestInProgress && !DontShowLevelAndTimer && state == UnlockableItemFrontendState.ItemUnlocked);

                // An upgrade counts as running only when its activation time is set and still
                // ahead of server time.
                var itemIsUpgrading = itemCharacteristicValue != null &&
                                      !DontShowLevelAndTimer &&
                                      itemCharacteristicValue.TimeToActivate != default(DateTime) 
                                         && itemCharacteristicValue.TimeToActivate > PlayFabCtrl.ServerTime;

				// When DontShowLevelAndTimer is set the label is left untouched here; Update hides
				// it.
				if (unlockTimeoutLabel != null && ((!DontShowLevelAndTimer)))
				{
                        unlockTimeoutLabel.gameObject.SetActive(state == UnlockableItemFrontendState.ItemUnlocking || itemIsUpgrading);
				}

                ConfigureButtonBackground();
			}
		}

		#endregion

		#region Equipment
		/// <summary>
		/// Shows the upgrade level plus two, clamped to 1..15. A current level of 3 shows "5/15". A
		/// missing item shows "1/15", and a level of 20 shows "15/15".
		/// </summary>
		private void RefreshItemLevel(string itemId)
		{
			if(IsPlayerUnlockableItem())
			{
                var item = PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(itemId);
				int showLevel = 1;
				if(item != null)
				{
					showLevel = item.GetCurrentLevel() + 2;
				}
				if (levelText != null && !DontShowLevelAndTimer)
				{
                    levelText.text = Mathf.Clamp(showLevel, 1, 15) + MaxLevelString;
				}
			}
        }

        private void InitLevelBlock()
        {
            // Every unlockable item, weapons included, gets a level block, so levelText is set
            // whenever the level can be shown.
            if(IsPlayerUnlockableItem() && !DontShowLevelAndTimer)
            {
                // Instantiates the level badge prefab under levelHolder and uses the first Text
                // found in it.
                var levelObj = UIHelper.AddChild(levelHolder, GameButtonPrefabs.CustomIdToButton("UpgradableItemLevel"));
                levelText = levelObj.GetComponentInChildren<Text>();
            }
        }

        #endregion

        /// <summary>
        /// Does nothing without a sprite. Unlockable items use the enabled colour only in preview
        /// or when the backend reports ItemUnlocked; other items use the level-lock flag. The
        /// selection sprite copies the resulting colour so that it dims with the button.
        /// </summary>
        protected virtual void ConfigureButtonBackground()
        {
            if (sprite == null)
                return;

            
            if (IsPlayerUnlockableItem())
            {
                var unlockState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GetUniqueName()) ==
                                  UnlockableItemFrontendState.ItemUnlocked;
                sprite.color = _preview || _externalPreview || unlockState
                    ? enabledColor
                    : disabledColor;
            }
            else
            {
                sprite.color = _unlocked ? enabledColor : disabledColor;
            }

            if (selectionSprite != null)
            {
                selectionSprite.color = sprite.color;
            }
        }

        #region Overlay for abilities

        protected Text unlockTimeoutLabel;
        
        [Header("Overlay for abilities"), SerializeField]
        public GameObject playerUnlockingSelectionObject;
        protected GameObject playerUnlockPadObject;
        protected GameObject playerBuyEquipItemObject;

        /// <summary>
        /// Also refreshes currentUnlockItemState as a side effect. Unlockable items rely on the
        /// backend state alone; other items compare the player level with the unlock level.
        /// </summary>
        public virtual bool IsUnlockedForEquip()
        {
            currentUnlockItemState = UnlockableItemsManager.FrontendStateForUnlockableItemWithId(GetUniqueName());
            return IsPlayerUnlockableItem() ? currentUnlockItemState == UnlockableItemFrontendState.ItemUnlocked : PlayFabUserInfoCtrl.currentLevel >= GetUnlockLevel();
        }

        /// <summary>
        /// The catalog's requiredLevel wins unless the entry is a character type. In that case, or
        /// when there is no entry, the serialized unlockLevel is used.
        /// </summary>
        public virtual int GetUnlockLevel()
        {
            var playerItem = UnlockableItemsManager.GamePlayItemInfoWithId(GetUniqueName());
            if (playerItem != null)
            {
                return (playerItem.itemType != GameplayItemType.CharacterType) ? playerItem.requiredLevel : unlockLevel;
            }
            else
            {
                return unlockLevel;
            }
        }

        public string GetDescription(int level)
        {
            // Builds the description text for the given level from the serialized additional
            // descriptions.
            return UpgradesDescriptionHelper.CombineAdditionalDescriptions(additionalDescriptions, level);
        }

        #endregion
    }
}
