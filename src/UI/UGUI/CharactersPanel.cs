/*
 * Builds and manages the character selection list: it makes one CharacterLobbyHandler per entry in
 * PlayFabCharacterCtrl.CharactersInfo under charactersGrid, tracks which one is selected, and
 * publishes changes through static events. panelState switches between lobby mode, which drives
 * the buy and upgrade buttons and raises OnCharacterChanged, and grant mode, which filters the
 * tiles to grantable characters and raises OnGrantedCharacterChanged. Awake registers the static
 * instance, subscribes to backend, group and purchase events, builds the list and starts the
 * purchase coroutine, and OnDestroy undoes all of it. The static CannotChangeCharacters flag
 * blocks lobby selection while a purchase is pending, and purchase results and group leave or kick
 * events clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    using PlayFab;

    public class CharactersPanel : MonoBehaviour
    {
        #region Singleton
        
        /// <summary>
        /// Set in Awake. The static GetCharacterUnlockState and ForceSelectCharacter read it, so
        /// they can only be used once a panel has woken.
        /// </summary>
        private static CharactersPanel instance;
        
        #endregion

        #region Serialized Fields

        /// <summary>
        /// Static, so it outlives panel instances. OnGrantedCharacterSelected stores it, and the
        /// next non-grant SelectFirstCharacter uses it once and then clears it.
        /// </summary>
        protected static string lastGrantedCharacter;
        [UsedImplicitly] [SerializeField] private CharactersPanelState panelState;
        [SerializeField] [UsedImplicitly] private GameObject charactersGrid;
        [UsedImplicitly] [SerializeField] private GameObject scrollPreviewsContainer;
        [SerializeField] private GameObject buyCharacterButton;
        [SerializeField] private GameObject upgradeCharacterButton;
        [SerializeField] private GameObject progressionObject;
        [UsedImplicitly] [SerializeField] private Text[] buyCharacterRealPrices;
        [SerializeField] [UsedImplicitly] private Text[] buyCharacterMoneyPrices;
        [SerializeField] [UsedImplicitly] private Image[] moneySprites;

        [SerializeField] private GameObject freeCharacterObject;
        [SerializeField] private GameObject buyCharactersInfoBlock;
        #endregion

        #region Private fields

        private List<CharacterLobbyHandler> characterLobbyHandlers = new List<CharacterLobbyHandler>();
        private CharacterLobbyHandler selectedCharacter;
        /// <summary>
        /// Id of the last character that had Unlocked state when it was selected;
        /// SelectLastCharacter returns to it.
        /// </summary>
        private string lastSelectedAvaileableCharacter;
        
        #endregion

        #region Public fields
        
        /// <summary>
        /// While true, OnClick ignores clicks in lobby mode. Direct calls to SelectCharacter do not
        /// check it.
        /// </summary>
        public static bool CannotChangeCharacters { get; set; }
        
        #endregion

        #region Events
        
        /// <summary>
        /// Raised only in lobby mode, with the selected id and its state from GetCharacterState.
        /// </summary>
        public static event Action<string, CharacterState> OnCharacterChanged;
        /// <summary>
        /// Raised only in grant mode, with the selected id.
        /// </summary>
        public static event Action<string> OnGrantedCharacterChanged;

        #endregion

        #region Public methods

        /// <summary>
        /// Ids with no handler get CharacterState.Unlocked from the string overload.
        /// </summary>
        public static CharacterState GetCharacterUnlockState(string character)
        {
            return instance.GetCharacterState(character);
        }

        /// <summary>
        /// Does nothing when there is no selection, the character is not purchasable, or it is
        /// already owned. Otherwise it locks selection, shows the progress object, hides both
        /// buttons and creates a ticket; the result comes back through
        /// BuyCharacterForHardCurrencyCallback, which Awake registered.
        /// </summary>
        public void OnClickBuyCharacterButton()
        {
            if (selectedCharacter == null)
            {
                return;
            }

            if (!PurchasableItemsManager.IsPurchasableItem(selectedCharacter.CharacterId))
            {
                return;
            }

            if (PurchasableItemsManager.PlayerHasItem(selectedCharacter.CharacterId))
            {
                return;
            }

            CannotChangeCharacters = true;
            progressionObject.SetActive(true);
            buyCharacterButton.SetActive(false);
            upgradeCharacterButton.SetActive(false);
            SmartPurchasableItemManager.CreateBuyTicket(selectedCharacter.CharacterId,
                Network.Purchases.PurchaseTicket.TicketType.Character);
        }

        /// <summary>
        /// The bought-item info appears only on success with a non-null list, but the panel is
        /// restored whatever the result, so the lock and progress object never stay on.
        /// </summary>
        private void BuyCharacterForHardCurrencyCallback(bool result,
            List<SmartPurchasableItemManager.BuyedItem> items, PlayFabError error)
        {
            if (result && items != null)
            {
                foreach (var item in items)
                {
                    OfferBoughtInfoPanel.ShowBoughtItemInfo(item.ItemId);
                }
            }

            SetPanelActiveWithCurrentCharacter();
        }

        /// <summary>
        /// RefreshAllCharacters ends in ReconfigureBuyCharacterButtonState, which brings back the
        /// buttons that OnClickBuyCharacterButton hid.
        /// </summary>
        private void SetPanelActiveWithCurrentCharacter()
        {
            CannotChangeCharacters = false;
            progressionObject.SetActive(false);
            buyCharactersInfoBlock?.SetActive(false);
            RefreshAllCharacters();
        }

        /// <summary>
        /// Grant mode never touches these buttons. The upgrade button follows the Unlocked state,
        /// and the buy button starts hidden so that only a priced branch below can show it.
        /// </summary>
        private void ReconfigureBuyCharacterButtonState(string characterId)
        {
            if (panelState == CharactersPanelState.GrantNewCharacter)
                return;

            var characterState = GetCharacterUnlockState(characterId);
            upgradeCharacterButton.SetActive(characterState == CharacterState.Unlocked);

            buyCharacterButton.SetActive(false);

            foreach (var moneySprite in moneySprites)
            {
                moneySprite.enabled = false;
            }

            var item = PurchasableItemsManager.GetPurchasableItemInfo(characterId);

            // With no item info, every price text and currency sprite is hidden and the buy button
            // stays off.
            if (item == null)
            {
                foreach (var buyCharacterMoneyPrice in buyCharacterMoneyPrices)
                {
                    buyCharacterMoneyPrice.enabled = false;
                }

                foreach (var buyCharacterRealPrice in buyCharacterRealPrices)
                {
                    buyCharacterRealPrice.enabled = false;
                }

                foreach (var moneySprite in moneySprites)
                {
                    moneySprite.enabled = false;
                }


                return;
            }

            // Real-money prices use the real-price texts and hide the currency sprites.
            if (item.Currency.IsRealMoney())
            {
                foreach (var buyCharacterMoneyPrice in buyCharacterMoneyPrices)
                {
                    buyCharacterMoneyPrice.enabled = false;
                }

                foreach (var buyCharacterRealPrice in buyCharacterRealPrices)
                {
                    buyCharacterRealPrice.enabled = true;
                }

                foreach (var moneySprite in moneySprites)
                {
                    moneySprite.enabled = false;
                }

                foreach (var buyCharacterRealPrice in buyCharacterRealPrices)
                {
                    buyCharacterRealPrice.text = item.GetPriceLocalizedString();
                }

                buyCharacterButton.SetActive(characterState == CharacterState.Unlocked &&
                                              PurchaseModule.IsPurchaserReady);
            }
            else
            {
                // Currency prices show the money texts with their sprites; the buy button appears
                // only for a character that is LockedByNotBought.
                foreach (var buyCharacterMoneyPrice in buyCharacterMoneyPrices)
                {
                    buyCharacterMoneyPrice.enabled = true;
                }

                foreach (var buyCharacterRealPrice in buyCharacterRealPrices)
                {
                    buyCharacterRealPrice.enabled = false;
                }

                foreach (var moneySprite in moneySprites)
                {
                    moneySprite.enabled = true;
                }

                foreach (var buyCharacterMoneyPrice in buyCharacterMoneyPrices)
                {
                    buyCharacterMoneyPrice.text = item.GetPriceLocalizedString();
                }

                buyCharacterButton.SetActive(characterState == CharacterState.LockedByNotBought);
            }
        }

        #endregion

        #region Unity events

        /// <summary>
        /// The instance is set first so the static helpers work during the calls below.
        /// CreateCharacters must come before ShowSelectedCharacter, because SelectFirstCharacter
        /// reads characterLobbyHandlers by index.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            instance = this;
            CannotChangeCharacters = false;
            
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabPremiumCtrl.onChange += OnUpdateInventory;

            PlayFabLoginCtrl.onLogOut += OnLogOut;
            PlayFabCtrl.onLoadBasic += OnLoadBasic;
            PlayFabCharacterCtrl.OnCharacterSuccesfullyGranted += OnGrantedCharacterSelected;

            MatchRoomNet.OnPlayerLeaveGroup += OnPlayerLeaveGroup;
            MatchRoomNet.OnKickPlayerFromGroup += OnKickPlayerFromGroup;
            MatchRoomPlayer.OnMemberStatusChanged += OnMemberStatusChanged;
            MatchRoomNet.OnGroupStateChanged += OnGroupStateChanged;

            PurchaseModule.OnInitializeCallback += OnInitializePurchaserCallback;

            MatchSlotsCharacterUIHandler.OnNeedRefreshChipsObjects += OnNeedRefreshChipsObjects;
            // The panel listens to its own static event to keep the free-character block in step
            // with the selection.
            OnCharacterChanged += SetFreeCharactersBlock;

            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += OnHeroRotationGetted;

            CreateCharacters();
            AddListeners();
            ShowSelectedCharacter();
            SmartPurchasableItemManager.StartPurchaseCoroutine(Network.Purchases.PurchaseTicket.TicketType.Character,
                BuyCharacterForHardCurrencyCallback);
        }

        /// <summary>
        /// Removes every subscription that Awake added, since the static events would otherwise
        /// keep calling this destroyed panel; it also clears the lock and stops the purchase
        /// coroutine.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabPremiumCtrl.onChange -= OnUpdateInventory;

            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            PlayFabCtrl.onLoadBasic -= OnLoadBasic;
            PlayFabCharacterCtrl.OnCharacterSuccesfullyGranted -= OnGrantedCharacterSelected;

            MatchRoomNet.OnPlayerLeaveGroup -= OnPlayerLeaveGroup;
            MatchRoomNet.OnKickPlayerFromGroup -= OnKickPlayerFromGroup;
            MatchRoomPlayer.OnMemberStatusChanged -= OnMemberStatusChanged;
            MatchRoomNet.OnGroupStateChanged -= OnGroupStateChanged;

            PurchaseModule.OnInitializeCallback -= OnInitializePurchaserCallback;

            MatchSlotsCharacterUIHandler.OnNeedRefreshChipsObjects -= OnNeedRefreshChipsObjects;
            OnCharacterChanged -= SetFreeCharactersBlock;

            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= OnHeroRotationGetted;
            CannotChangeCharacters = false;
            SmartPurchasableItemManager.StopPurchaseCoroutine(
                Network.Purchases.PurchaseTicket.TicketType.Character);
        }

        /// <summary>
        /// Owned characters hide the block; otherwise it shows only when the character is in the
        /// free rotation.
        /// </summary>
        private void SetFreeCharactersBlock(string characterId, CharacterState characterState)
        {
            if (freeCharacterObject == null)
            {
                return;
            }

            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId))
            {
                freeCharacterObject.gameObject.SetActive(false);
                return;
            }

            freeCharacterObject.gameObject.SetActive(
                PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterId));
        }

        /// <summary>
        /// The null-conditional call skips handlers whose objects are already destroyed.
        /// </summary>
        private void OnNeedRefreshChipsObjects()
        {
            foreach (var chb in characterLobbyHandlers)
            {
                chb?.RefreshPlayerHasChipsNotification();
            }
        }

        private void OnInitializePurchaserCallback()
        {
            RefreshAllCharacters();
        }

        /// <summary>
        /// Clears the lock only when this player is room master and not in a group.
        /// </summary>
        private void OnGroupStateChanged()
        {
            if (MatchRoomController.IsMasterOfRoom && !MatchRoomController.IsInGroup)
            {
                CannotChangeCharacters = false;
            }
        }

        /// <summary>
        /// Reacts only to this player's own id leaving the party.
        /// </summary>
        private void OnMemberStatusChanged(string playfabId, MatchRoomPlayer.MembersStatus membersStatus)
        {
            if (PlayFabCtrl.PlayFabId == playfabId &&
                membersStatus == MatchRoomPlayer.MembersStatus.LeaveParty)
            {
                CannotChangeCharacters = false;
            }
        }

        private void OnKickPlayerFromGroup(string playfabId)
        {
            if (PlayFabCtrl.PlayFabId == playfabId)
            {
                CannotChangeCharacters = false;
            }
        }

        private void OnPlayerLeaveGroup()
        {
            CannotChangeCharacters = false;
        }

        /// <summary>
        /// Builds the list only when it is empty, for example after OnLogOut cleared it, so a basic
        /// reload does not duplicate tiles.
        /// </summary>
        private void OnLoadBasic()
        {
            if (characterLobbyHandlers != null && characterLobbyHandlers.Count == 0)
            {
                CreateCharacters();
                AddListeners();
                ShowSelectedCharacter();
            }
        }

        /// <summary>
        /// Rotation changes the grayscale and free badges, so the tiles are refreshed and then
        /// sorted again.
        /// </summary>
        private void OnHeroRotationGetted()
        {
            RefreshAllCharacters();
            charactersGrid.SortCharacterUIHandlers();
        }

        private void OnLogOut()
        {
            ClearCharacterHandlers();
        }

        /// <summary>
        /// Destroys the tile objects and empties the list together, so the list never keeps
        /// handlers whose objects are gone.
        /// </summary>
        private void ClearCharacterHandlers()
        {
            charactersGrid.DestroyAllChilds();
            characterLobbyHandlers.Clear();
        }

        /// <summary>
        /// Only stores the id; the next SelectFirstCharacter outside grant mode selects it.
        /// </summary>
        private void OnGrantedCharacterSelected(string characterId)
        {
            lastGrantedCharacter = characterId;
        }

        /// <summary>
        /// Unity calls Start after every Awake, so listeners that subscribed after this panel's
        /// Awake still get the initial selection.
        /// </summary>
        [UsedImplicitly]
        private void Start()
        {
            if (!selectedCharacter)
            {
                return;
            }

            NotifyListeners(selectedCharacter);
        }

        /// <summary>
        /// The selection is worked out again every time the panel is shown, so it picks up an equip
        /// change or a pending granted character.
        /// </summary>
        private void OnEnable()
        {
            ShowSelectedCharacter();
        }

        #endregion

        #region List and initialisation

        /// <summary>
        /// In grant mode the list is always rebuilt, because MakeCharacterActive's filter depends
        /// on what the player owns. When nothing is owned yet, every tile shows the grant preview
        /// whatever panelState is.
        /// </summary>
        private void OnUpdateInventory()
        {
            if (characterLobbyHandlers.Count == 0 || GrantCharacter)
            {
                CreateCharacters();
                AddListeners();
            }

            foreach (var ui in characterLobbyHandlers)
            {
                if (PlayFabCharacterCtrl.AvaileableCharacters == null ||
                    PlayFabCharacterCtrl.AvaileableCharacters.Count == 0)
                    ui.Refresh(CharactersPanelState.GrantNewCharacter);
                else
                {
                    ui.Refresh(panelState);
                }
            }

            if (selectedCharacter != null)
            {
                NotifyListeners(selectedCharacter);
            }
        }

        private void ShowSelectedCharacter()
        {
            SelectFirstCharacter(panelState);
            charactersGrid.SortCharacterUIHandlers();
        }

        /// <summary>
        /// Clears first, so repeated calls replace the tiles instead of adding more. Each tile is
        /// initialised before its visibility and Refresh, because both need its id and sprite.
        /// </summary>
        private void CreateCharacters()
        {
            ClearCharacterHandlers();
            var info = PlayFabCharacterCtrl.CharactersInfo;
            foreach (var charInfo in info)
            {
                var prefab = GameButtonPrefabs.CharcaterLobbyHandlerPrefab;
                var newObject = charactersGrid.AddChild(prefab);
                var newCharacter = newObject.GetComponent<CharacterLobbyHandler>();
                newCharacter.InitializeHandler(charInfo.id);
                MakeCharacterActive(newObject, newCharacter.CharacterId);
                newCharacter.Refresh(panelState);
                characterLobbyHandlers.Add(newCharacter);
            }

            charactersGrid.SortCharacterUIHandlers();
        }

        /// <summary>
        /// Only in grant mode: a tile stays active only if its character is not premium, not
        /// buyable, unlocked by the player's level and not owned. An id missing from CharactersInfo
        /// leaves the object as it was.
        /// </summary>
        private void MakeCharacterActive(GameObject charPreview, string characterId)
        {
            if (!GrantCharacter)
            {
                return;
            }

            var makeActive = true;
            var characterInfo = PlayFabCharacterCtrl.CharactersInfo.FirstOrDefault(charInfo => charInfo.id == characterId);

            if (characterInfo == null)
            {
                return;
            }

            if (characterInfo.isPremium)
            {
                makeActive = false;
            }

            if (characterInfo.IsBuyable)
            {
                makeActive = false;
            }

            if (PlayFabUserInfoCtrl.currentLevel < characterInfo.unlockLevel)
            {
                makeActive = false;
            }

            if (PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterInfo.id))
            {
                makeActive = false;
            }

            charPreview.SetActive(makeActive);
        }

        /// <summary>
        /// Handlers are new after each CreateCharacters, so this follows every rebuild to wire
        /// their clicks to OnClick.
        /// </summary>
        private void AddListeners()
        {
            foreach (var ui in characterLobbyHandlers)
            {
                ui.AddListener<CharacterLobbyHandler>(OnClick);
            }
        }

        /// <summary>
        /// The button update comes after the tile refresh and runs only when something is selected.
        /// </summary>
        private void RefreshAllCharacters()
        {
            foreach (var ui in characterLobbyHandlers)
            {
                ui.Refresh(panelState);
            }

            if (selectedCharacter != null)
            {
                ReconfigureBuyCharacterButtonState(selectedCharacter.CharacterId);
            }
        }

        #endregion

        #region Character selection

        /// <summary>
        /// Goes through OnClick, so the lock and same-selection rules still apply; an unknown id
        /// changes nothing.
        /// </summary>
        public static void ForceSelectCharacter(string characterId)
        {
            if (instance.characterLobbyHandlers == null)
                return;

            foreach (var characterPanel in instance.characterLobbyHandlers)
            {
                if (characterPanel.CharacterId != characterId)
                    continue;

                instance.OnClick(characterPanel);
                break;
            }
        }

        /// <summary>
        /// Clicks are ignored in lobby mode while locked, and on the tile that is already selected.
        /// </summary>
        private void OnClick(CharacterLobbyHandler target)
        {
            if ((InLobby && CannotChangeCharacters) || selectedCharacter == target)
            {
                return;
            }

            ChangeCharacter(target);
        }

        private void ChangeCharacter(CharacterLobbyHandler newCharacter)
        {
            ChangeSelection(newCharacter);
            NotifyListeners(newCharacter);
        }

        /// <summary>
        /// Grant mode picks the first active tile by sibling order, or else the first handler.
        /// Otherwise a pending granted character wins and is written as the equipped id; if not,
        /// the equipped id is used, falling back to the first owned character with an error. An id
        /// with no matching tile falls back to the first handler.
        /// </summary>
        private string SelectFirstCharacter(CharactersPanelState state)
        {
            if (state == CharactersPanelState.GrantNewCharacter)
            {
                var firstAvailableCharacter = characterLobbyHandlers.OrderBy(character => character.transform.GetSiblingIndex()).FirstOrDefault(characterLobbyHandler => characterLobbyHandler.gameObject.activeSelf);
                if (firstAvailableCharacter != null)
                {
                    SelectCharacter(firstAvailableCharacter.CharacterId);
                    return firstAvailableCharacter.CharacterId;
                }

                SelectCharacter(characterLobbyHandlers[0].CharacterId);
                return characterLobbyHandlers[0].CharacterId;
            }

            if (!string.IsNullOrEmpty(lastGrantedCharacter))
            {
                SelectCharacter(lastGrantedCharacter);
                EquipmentManager.SelectedCharacterId = lastGrantedCharacter;
                lastGrantedCharacter = null;
                return EquipmentManager.SelectedCharacterId;
            }

            var character = EquipmentManager.SelectedCharacterId;
            if (string.IsNullOrEmpty(character))
            {
                Core.Debug.LogErrorUI("Char not equipped!");
                character = PlayFabCharacterCtrl.AvaileableCharacters[0];
            }

            foreach (var characterLobbyHandler in characterLobbyHandlers)
            {
                if (character == characterLobbyHandler.CharacterId)
                {
                    SelectCharacter(character);
                    return characterLobbyHandler.CharacterId;
                }
            }

            SelectCharacter(characterLobbyHandlers[0].CharacterId);

            return characterLobbyHandlers[0].CharacterId;
        }

        /// <summary>
        /// With nothing remembered, the first handler in list order whose character is owned is
        /// chosen; if none is owned, nothing changes.
        /// </summary>
        [UsedImplicitly]
        public void SelectLastCharacter()
        {
            if (string.IsNullOrEmpty(lastSelectedAvaileableCharacter))
            {
                foreach (var character in characterLobbyHandlers)
                {
                    if (character.Unlocked)
                    {
                        lastSelectedAvaileableCharacter = character.CharacterId;
                        break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(lastSelectedAvaileableCharacter))
            {
                SelectCharacter(lastSelectedAvaileableCharacter);
            }
        }

        /// <summary>
        /// Unlike OnClick this skips the lock check, and for the already selected id it still
        /// notifies, because ChangeSelection returns early but NotifyListeners runs anyway.
        /// </summary>
        private void SelectCharacter(string characterId)
        {
            foreach (var character in characterLobbyHandlers)
            {
                if (character.CharacterId == characterId)
                {
                    ChangeSelection(character);
                    NotifyListeners(character);
                    break;
                }
            }
        }

        /// <summary>
        /// The old tile is deselected before the new one is highlighted, so only one selection
        /// marker shows.
        /// </summary>
        private void ChangeSelection(CharacterLobbyHandler newSelected)
        {
            if (selectedCharacter == newSelected)
            {
                return;
            }

            if (selectedCharacter != null)
            {
                selectedCharacter.Select(false);
            }

            if (newSelected != null)
            {
                newSelected.Select(true);
            }

            selectedCharacter = newSelected;

            if (selectedCharacter != null && GetCharacterState(selectedCharacter) == CharacterState.Unlocked)
            {
                lastSelectedAvaileableCharacter = selectedCharacter.CharacterId;
            }
        }

        /// <summary>
        /// Panel states other than these two notify nobody.
        /// </summary>
        private void NotifyListeners(CharacterLobbyHandler character)
        {
            switch (panelState)
            {
                case CharactersPanelState.InLobby:
                    ReconfigureBuyCharacterButtonState(character.CharacterId);
                    if (OnCharacterChanged == null)
                        return;
                    OnCharacterChanged(character.CharacterId, GetCharacterState(character));
                    break;
                case CharactersPanelState.GrantNewCharacter:
                    if (OnGrantedCharacterChanged == null)
                        return;
                    OnGrantedCharacterChanged(character.CharacterId);
                    break;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Ids with no handler count as Unlocked.
        /// </summary>
        private CharacterState GetCharacterState(string characterId)
        {
            foreach (var handler in characterLobbyHandlers)
            {
                if (handler.CharacterId == characterId)
                {
                    return GetCharacterState(handler);
                }
            }

            return CharacterState.Unlocked;
        }

        /// <summary>
        /// For example, a purchasable character the player owns is Unlocked, while a
        /// non-purchasable one missing from the available list is LockedByLevel.
        /// </summary>
        private CharacterState GetCharacterState(CharacterLobbyHandler characterHandler)
        {
            if (characterHandler == null)
            {
                Core.Debug.LogErrorUI("Error - character handler is null! Return status unlocked.");
                return CharacterState.Unlocked;
            }

            var character = characterHandler.CharacterId;

            if (PurchasableItemsManager.IsPurchasableItem(character) &&
                !PurchasableItemsManager.PlayerHasItem(character))
            {
                return CharacterState.LockedByNotBought;
            }

            if (!PurchasableItemsManager.IsPurchasableItem(character) &&
                !PlayFabCharacterCtrl.IsAvailableCharacter(character))
            {
                return CharacterState.LockedByLevel;
            }

            return CharacterState.Unlocked;
        }

        #endregion

        #region Getters

        private bool InLobby => panelState == CharactersPanelState.InLobby;
        private bool GrantCharacter => panelState == CharactersPanelState.GrantNewCharacter;

        #endregion
    }
}
