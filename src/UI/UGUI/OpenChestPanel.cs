/*
 * Runs the chest-opening screen. It spawns a chest and answers taps with knock animations; once
 * rewards fill up to three card slots, a tap opens the chest and starts revealing the cards one by
 * one. BaseOpenChestCallBack is the static entry point after a chest is opened. It fills the
 * cards, schedules an automatic tap, and decides whether workshop inventory updates should be
 * ignored. It then refreshes user info and inventory on timers and later reports analytics. The
 * reveal is a countdown state machine (start delay, per-card delay, slot index) advanced from
 * Update. While enabled, the panel turns off CurrencyDisplay's automatic updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using Core.Metrica;
using JetBrains.Annotations;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class OpenChestPanel : MonoBehaviour
    {
        /// <summary>
        /// CreateCards indexes slots 0 to 2, so at least three slots must be assigned.
        /// </summary>
        [SerializeField] protected List<Transform> _cardSlots = new List<Transform>();
        [SerializeField] protected Animator chestSlotAnimator;
        [SerializeField] protected Transform chestPos;
        [SerializeField] protected GameObject chestPrefab;
        [SerializeField] protected GameObject cardPrefab;
        [SerializeField] protected AudioClip showCardsSound;
        [SerializeField] protected Animator rewardButtonAnimator;

        protected Animator _animator;
        /// <summary>
        /// Holds up to three card handlers, created once and reused for every chest.
        /// </summary>
        protected List<CardUIHandler> _cards = new List<CardUIHandler>();
        protected int _chestTapCounter;
        protected bool _cardIsFilled;

        private GameObject _chest;
        private string lastChestId;
        /// <summary>
        /// Set by the most recent Awake; the static callback and ShowCards drive the reveal through
        /// this reference.
        /// </summary>
        private static OpenChestPanel openChestPanel;
        private bool _chestIsShowed;
        /// <summary>
        /// The number of cards filled by the last FillCards, from 0 to 3.
        /// </summary>
        protected int _cardsCount;
        /// <summary>
        /// Both delays are in seconds and count down with scaled Time.deltaTime.
        /// </summary>
        private const float OpenCardsDelay = 0.2f;
        private const float DelayBetweenCards = 0.65f;
        private bool isCardsOpening;
        private float timeToBeginOpenCards;
        private float delayBetweenCards;
        /// <summary>
        /// The next card slot the reveal will try to turn over.
        /// </summary>
        private int index;
        public Action OnPanelClose;

        [UsedImplicitly]
        private void Awake()
        {
            openChestPanel = this;
            _animator = GetComponent<Animator>();
            // Forces the default state and clears any pending "showCards" trigger.
            _animator.SetTrigger("default");
            _animator.ResetTrigger("showCards");
            rewardButtonAnimator.gameObject.SetActive(false);
            CreateCards();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.OpenChestPanel, true);
            // Needs CurrencyDisplay.This to exist. Counters show current balances instantly, then
            // ignore currency events until OnDisable turns them back on.
            CurrencyDisplay.This.automaticUpdate = false;
            CurrencyDisplay.This.UpdateCurrency(false);
        }

        protected void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.OpenChestPanel, false);
            CurrencyDisplay.This.automaticUpdate = true;
            // Invoked on every disable, whether from OnBack, a failed open, or anything else
            // deactivating the panel.
            OnPanelClose?.Invoke();
        }

        public void ShowChest(string id, string catalogItemId)
        {
            if (_chest != null)
                Destroy(_chest);
            _chest = UIHelper.AddChild(chestPos.gameObject, chestPrefab);
            // The chest gets the id and catalog item id; lastChestId keeps the id.
            _chest.GetComponentInParent<ChestUIHandler>().SetChest(id, catalogItemId);
            lastChestId = id;
            _animator.SetTrigger("default");
            _animator.ResetTrigger("showCards");
            // Clearing all three open triggers keeps a stale one from a previous chest from firing
            // on the new one.
            chestSlotAnimator.SetTrigger("show");
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            _chestTapCounter = 0;
            _chestIsShowed = true;
            // Hiding the cards and clearing _cardIsFilled means taps before FillCards only play
            // knock animations.
            foreach (var card in _cards)
                card.HideCard();
            _cardIsFilled = false;
        }

        public void TapOnChest()
        {
            if (!_chestIsShowed)
                return;
            // All open triggers are cleared before one is set, so only the newest is queued.
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            _chestTapCounter++;
            _chest.GetComponentInChildren<ChestUIHandler>().PlayKnockChestSound();
            // Once the cards are filled, any tap fully opens the chest, stops taking taps and
            // starts the reveal.
            if (_cardIsFilled)
            {
                chestSlotAnimator.ResetTrigger("open-1");
                chestSlotAnimator.ResetTrigger("open-2");
                chestSlotAnimator.SetTrigger("open-3");
                _chestIsShowed = false;
                ShowCards();
            }
            else
            {
                // Before filling, taps alternate: 1 gives "open-1", 2 gives "open-2", and 3 wraps
                // to 1, giving "open-1" again.
                if (_chestTapCounter == 3) _chestTapCounter = 1;

                if (_chestTapCounter == 1)
                    chestSlotAnimator.SetTrigger("open-1");
                if (_chestTapCounter == 2)
                    chestSlotAnimator.SetTrigger("open-2");
            }
        }

        public void OnBack()
        {
            // The panel closes only when the filled cards are face up. Otherwise the press speeds
            // up the reveal instead. Closing refreshes user info and raises the first-chest
            // tutorial step.
            if (CardFilledAndOpened())
            {
                rewardButtonAnimator.gameObject.SetActive(false);
                gameObject.SetActive(false);
                PlayFabUserInfoCtrl.UpdateUserInfo();
                Tutorial.DynamicTutorial.DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(Tutorial.DynamicTutorial.DynamicTutorialType.OpenFirstChestTutorial,Tutorial.DynamicTutorial.DynamicTutorialStepType.ClickOnBuyChestButton);
            }
            else
                SpeedUpCardsOpening();
        }

        public void SpeedUpCardsOpening()
        {
            // Zeroing both timers makes the next Update reveal a card at once. The per-card delay
            // is then restored, so each press hurries only one card.
            if (isCardsOpening)
            {
                timeToBeginOpenCards = 0;
                delayBetweenCards = 0;
            }
        }

        public bool CardFilledAndOpened()
        {
            if (!_cardIsFilled)
                return false;
            var opened = 0;
            foreach (var c in _cards)
                if (c.GetState() == CardUIHandler.State.Front)
                    opened++;

            // For example, two filled cards both face up gives true. Filled with no cards gives 0
            // >= 0, also true.
            return opened >= _cardsCount || opened >= 3;
        }

        public void FillCards(List<ItemInstance> items)
        {
            CreateCards();
            _cardIsFilled = true;
            var countCards = 0;
            _cardsCount = 0;

            // Items of the same class sort by ItemId. A "ConsumItem" item goes after any other
            // class, and other mixed classes sort by ItemId. List.Sort reorders the caller's list.
            items.Sort((a, b) =>
            {
                if (a.ItemClass == b.ItemClass)
                    return a.ItemId.CompareTo(b.ItemId);
                if (a.ItemClass == "ConsumItem")
                    return 1;
                if (b.ItemClass == "ConsumItem")
                    return -1;
                return a.ItemId.CompareTo(b.ItemId);
            });
            var itemsRemoveBundle = PlayFabChestsCtrl.RemoveBundleItemsFromList(items);
            foreach (var i in itemsRemoveBundle)
            {
                ItemInstance itemInstance = i;
                bool isValidBundle = false;
                // A bundle is shown as its first content item, taking that inventory item's
                // catalog version and instance id but the bundle's remaining uses. Any exception
                // falls back to the bundle itself.
                if (i.BundleContents != null && i.BundleContents.Count > 0)
                {
                    try
                    {
                        itemInstance = new ItemInstance();
                        itemInstance.ItemId = i.BundleContents[0];
                        var varItemsUpd = PlayFabInventoryCtrl.GetItemById(itemInstance.ItemId);
                        itemInstance.CatalogVersion = varItemsUpd.CatalogVersion;
                        itemInstance.ItemInstanceId = varItemsUpd.ItemInstanceId;
                        itemInstance.RemainingUses = i.RemainingUses;
                        isValidBundle = true;
                    }
                    catch
                    {
                        Debug.LogError("Error while try validate bundle item!");
                        itemInstance = i;
                    }
                }

                KeyValuePair<string, uint> sold;
                // The excess-parts price is looked up on the resolved item. When its value is
                // positive, those parts are sold by instance id with no callback.
                sold = PlayFabPurchaseCtrl.GetExcessPartsPrice(itemInstance, !isValidBundle);
                
                
                if (sold.Value > 0)
                {
                    PlayFabPurchaseCtrl.SellExcessParts(itemInstance.ItemInstanceId, null);
                }

                // A stack received more than once fills one card per increment until the three
                // cards run out. The duplicate window is shown on every copy if the item was
                // already owned. Otherwise it is shown on all copies but the first: with
                // UsesIncrementedBy 3 and RemainingUses 3, the copies at d = 2 and d = 1 show it.
                if (i.UsesIncrementedBy != null && i.UsesIncrementedBy > 1)
                {
                    for (var d = i.UsesIncrementedBy.Value; d > 0; d--)
                    {
                        if (_cards.Count > countCards)
                        {
                            _cards[countCards].FillCard(i);
                            if ((i.RemainingUses > i.UsesIncrementedBy) || d < i.UsesIncrementedBy)
                                _cards[countCards].ShowDublicateWindow(sold);
                            countCards++;
                            _cardsCount++;
                        }
                    }
                }
                else
                {
                    // A single item fills one card and always gets the duplicate window call with
                    // the sale result. Items beyond the third card are skipped.
                    if (_cards.Count > countCards)
                    {
                        _cards[countCards].FillCard(i);
                        _cards[countCards].ShowDublicateWindow(sold);
                        countCards++;
                        _cardsCount++;
                    }
                }
            }
        }

        private void Update()
        {
            if (!isCardsOpening)
                return;
            OpenCards();
        }

        private void OpenCards()
        {
            // First the 0.2 s start delay runs down, then the per-card delay; no card turns until
            // both have expired.
            timeToBeginOpenCards -= Time.deltaTime;
            if (timeToBeginOpenCards > 0)
                return;

            delayBetweenCards -= Time.deltaTime;
            if (delayBetweenCards > 0)
                return;

            if (_cards == null || _cards.Count <= index)
            {
                isCardsOpening = false;
                return;
            }

            // If every card is still in the Hided state, the reveal ends without touching any
            // card.
            var allCardsAreHided = true;

            foreach (var card in _cards)
            {
                if (card.GetState() == CardUIHandler.State.Hided) continue;
                allCardsAreHided = false;
                break;
            }

            if (allCardsAreHided)
            {
                isCardsOpening = false;
                return;
            }
            
            // Cards the player already turned face up are skipped.
            while (index < _cards.Count)
            {
                if (_cards[index].GetState() == CardUIHandler.State.Front)
                    index++;
                else
                    break;
            }

            if (index < _cards.Count)
                _cards[index].ClickOn();
            // index advances even when no card was clicked, so the loop always reaches the end.
            index++;

           

            if (index >= _cards.Count)
            {
                // After the last slot, the reward button appears and its "Show" animation plays
                // from the start.
                rewardButtonAnimator.gameObject.SetActive(true);
                rewardButtonAnimator.Play("Show", -1, 0);
                isCardsOpening = false;
                return;
            }

            delayBetweenCards = DelayBetweenCards;
        }

        protected void ShowCards()
        {
            // The reveal state is written on the static instance, while the animator and cards
            // below belong to this instance.
            openChestPanel.isCardsOpening = true;
            openChestPanel.timeToBeginOpenCards = OpenCardsDelay;
            openChestPanel.delayBetweenCards = DelayBetweenCards;
            openChestPanel.index = 0;
            CreateCards();
            _animator.SetTrigger("showCards");
            UIHelper.PlayAudioClip(showCardsSound);
        }

        protected void CreateCards()
        {
            // Only missing cards are created. Each card's button runs SpeedUpCardsOpening, so
            // tapping a card hurries the reveal.
            for (var i = 0; i < 3; i++)
            {
                if (_cards.Count > i)
                    continue;
                var cardObject = UIHelper.AddChild(_cardSlots[i].gameObject, cardPrefab);
                _cards.Add(cardObject.GetComponent<CardUIHandler>());
                var cardButton = cardObject.GetComponent<Button>();
                if (cardButton != null)
                {
                    cardButton.onClick.RemoveAllListeners();
                    cardButton.onClick.AddListener(SpeedUpCardsOpening);
                }
            }
        }

        public static void BaseOpenChestCallBack(bool result, List<ItemInstance> items, ChestContainerInfo container,
            Metrica.CurrencyCategory commonCategory)
        {
            // On failure the panel is hidden, which also runs OnDisable and OnPanelClose.
            if (!result)
            {
                openChestPanel.gameObject.SetActive(false);

                Debug.LogError("OpenChestCallBack - FAIL!");
                return;
            }

            openChestPanel.FillCards(items);

            // The cards are already filled, so this delayed tap opens the chest and starts the
            // reveal after 0.4 s.
            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => openChestPanel.TapOnChest(), 0.4f);

            // ignoreWorkshopUpdates stays true unless received PersonalChip items would push an
            // owned item's uses over ChipsUpgradeSystem.MaxChipsForUpgrade while the workshop
            // progress lists that item. Chips are counted per ItemId. For example, 8 owned plus 3
            // received against a max of 10 gives 11, which is over. Any exception also sets it to
            // false.
            bool ignoreWorkshopUpdates = true;
            try
            {
                Dictionary<string, int> called = new Dictionary<string, int>();
                
                foreach (var i in items)
                {
                    if(i.ItemClass == null)
                        continue;
                    
                    if (i.ItemClass.Contains("PersonalChip"))
                    {
                        if (!called.ContainsKey(i.ItemId))
                            called.Add(i.ItemId, 0);
                        called[i.ItemId]++;
                    }
                }

                foreach (var i in called)
                {
                    var varItem = PlayFabInventoryCtrl.GetItemById(i.Key);
                    
                    if (varItem?.RemainingUses != null)
                    {
                        var remainingUsesBecome = varItem.RemainingUses + i.Value;
                        if (remainingUsesBecome != null && remainingUsesBecome > ChipsUpgradeSystem.MaxChipsForUpgrade)
                        {
                            if (PlayFabWorkshopCtrl.PlayerData.Progress != null)
                            {
                                foreach (var inProduction in PlayFabWorkshopCtrl.PlayerData.Progress)
                                {
                                    if (inProduction.ItemId == i.Key)
                                    {
                                        ignoreWorkshopUpdates = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // A single match decides the flag, so the outer loop stops.
                    if(!ignoreWorkshopUpdates)
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Dorveno mudak napisal herowyi code exception: " + e);
                ignoreWorkshopUpdates = false;
            }

            // After 0.8 s user info is refreshed, and 0.6 s after its callback the workshop flags
            // are applied and inventory is reloaded. The flag value is fixed now and captured by
            // the closures.
            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
            {
                PlayFabUserInfoCtrl.UpdateUserInfo(delegate (bool b)
                {
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    {
                        WorkshopPanel.IgnoreInventoryUpdate = ignoreWorkshopUpdates;
                        PlayFabWorkshopCtrl.IgnoreInventoryUpdate = ignoreWorkshopUpdates;
                        PlayFabInventoryCtrl.UpdateInventory();
                    }, 0.6f);
                }, true, false);
            }, 0.8f);

            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
            {
                // Without a container, the id is the lowercased category name plus " Chest"; a
                // category named Common gives "common Chest".
                var containerCatalogId = container?.containerCatalogItemId
                                         ?? $"{commonCategory.ToString().ToLower()} Chest"; 
                BaseReceiveChestInfo(containerCatalogId, items, commonCategory);
            }, 3f);
        }

        public static void BaseReceiveChestInfo(string catalogItemId, List<ItemInstance> items,
            Metrica.CurrencyCategory commonCategory)
        {
            // A null item list sends no events at all.
            if (items == null)
                return;


            // One open_chest event carries the camel-cased chest id, then one currency event is
            // sent for each item.
            Metrica.ReportEvent("open_chest", new
            {
                chest_type = Metrica.FormatToCamelCase(catalogItemId)
            });
            foreach (var item in items)
            {
                Metrica.ReportEventCurrencyFrom(item, catalogItemId, commonCategory, "Open/Chest");
            }
        }
    }
}
