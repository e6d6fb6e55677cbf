/*
 * Runs the daily rewards window. On each enable it rebuilds one card per entry in
 * PlayFabDailyRewardsCtrl.Rewards, choosing the prefab by the reward's state, and adds a second
 * copy in a separate grid for rare rewards. Claiming, resetting lost progress and the ad buttons
 * call the controller and set the animator to waiting. Their callbacks then mark which cards need
 * a new prefab, and LateUpdate swaps those cards through RewardItem.UpdateReplace. Every frame the
 * rare copies fade by where their main card sits against a clipping edge, and the main grid is
 * re-sorted every 0.2 seconds.
 */
using Core.Helpers;
using SolleTia.BackEnd;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.UGUI
{
    public class DailyRewardsPanel : MonoBehaviour, IManageableWindow
    {
        /// <summary>
        /// Pairs a reward's main card with its optional copy in the rare grid. It also holds a
        /// pending replacement prefab and effect, which the callbacks set.
        /// </summary>
        protected class RewardItem
        {
            public DailyRewardPreviewUIHandler handler;
            public DailyRewardPreviewUIHandler rareHandler;
            public GameObject prefabForReplacement;

            public GameObject fxPrefabForReplacement;

            /// <summary>
            /// Rebuilds the card from prefabForReplacement, copying its reward, day, local position
            /// and click handler, then does the same for the rare copy, which starts hidden.
            /// Nothing happens until a prefab is pending and the main card has an alpha above zero.
            /// The pending fields are cleared at the end, so each request is applied once.
            /// </summary>
            public void UpdateReplace(bool adsShowed)
            {
                if (prefabForReplacement == null
                    || handler == null
                    || !handler.Visible)
                {
                    return;
                }

                var newObj = UIHelper.AddChild(handler.transform.parent.gameObject, prefabForReplacement);
                var newHandler = newObj.GetComponent<DailyRewardPreviewUIHandler>();
                newHandler.ShowItem(handler.Reward, handler.Day);
                newObj.transform.localPosition = handler.transform.localPosition;
                newHandler.OnClick = handler.OnClick;
                // When adsShowed is true, the new card also shows its ads-bonus object.
                if (adsShowed)
                {
                    newHandler.ShowAdsBonus();
                }

                // The old card is detached before Destroy because Destroy only removes it at the
                // end of the frame, and until then it would still sit in the grid beside the new
                // card.
                handler.transform.parent = null;
                GameObject.Destroy(handler.gameObject);
                handler = newHandler;

                if (fxPrefabForReplacement)
                {
                    GameObject.Instantiate(fxPrefabForReplacement, handler.transform, false);
                }

                if (rareHandler != null)
                {
                    newObj = UIHelper.AddChild(rareHandler.transform.parent.gameObject, prefabForReplacement);
                    newHandler = newObj.GetComponent<DailyRewardPreviewUIHandler>();
                    newHandler.ShowItem(rareHandler.Reward, rareHandler.Day);
                    newObj.transform.localPosition = rareHandler.transform.localPosition;
                    // The new rare copy starts hidden; UpdateRareItems fades it in on a later
                    // frame if its main card lies past the edge.
                    newHandler.Show(false);
                    newHandler.OnClick = rareHandler.OnClick;

                    rareHandler.transform.parent = null;
                    GameObject.Destroy(rareHandler.gameObject);
                    rareHandler = newHandler;
                }

                prefabForReplacement = null;
                fxPrefabForReplacement = null;
            }
        }

        [SerializeField, Header("IManageableWindow settings")]
        protected string windowId;

        [SerializeField]
        protected WindowShowMoment showMoment;

        [SerializeField]
        protected int windowPriority;

        [SerializeField]
        protected int maxWindowsStackSizeToShow;

        [SerializeField]
        protected Animator animator;

        [SerializeField]
        protected Text timeLabel;

        [SerializeField, Header("reward previw prefabs")]
        protected GameObject previewPrefabGeted;
        [SerializeField]
        protected GameObject previewPrefabReady;
        [SerializeField]
        protected GameObject previewPrefabClosed;
        [SerializeField]
        protected GameObject previewPrefabRare;
        [SerializeField]
        protected GameObject previewPrefabResetReady;

        [Header("scroll views and grids"), SerializeField]
        protected DragSnapper dragSnapper;
        [SerializeField]
        protected GameObject allItemsGrid;
        [SerializeField]
        protected GameObject rareItemsGrid;
        [SerializeField]
        protected Transform rareClippingEdge;

        [Header("reset panel options"), SerializeField]
        protected string premiumShopCategory;
        [SerializeField]
        protected GameObject replacingFxPrefab;
        [SerializeField]
        protected GameObject grantingFxPrefab;

        [Header("about reward item panel"), SerializeField]
        protected DailyRewardAboutPanel aboutRewardPanel;

        [Header("new item panel"), SerializeField]
        protected GameObject newItemPanel;

        [SerializeField]
        protected Transform newItemPos;

        [SerializeField]
        protected AdsButton[] adsButtons;

        protected GameObject _newItemObj;

        /// <summary>
        /// These are animator bool parameter ids, and SetAnimatorState leaves at most one of the
        /// three set to true.
        /// </summary>
        protected int ANIM_RESET = Animator.StringToHash("reset");
        protected int ANIM_CLAIM = Animator.StringToHash("claim");
        protected int ANIM_WAITING = Animator.StringToHash("waiting");

        /// <summary>
        /// Holds the index into Rewards of the next day to claim; ShowAllItems sets it, and the
        /// scrolling and the ads-button check read it.
        /// </summary>
        protected int _indexOfNext;
        protected List<RewardItem> rewards = new List<RewardItem>();
        /// <summary>
        /// Counts the seconds since the main grid was last sorted.
        /// </summary>
        private float repositionDelay;

        /// <summary>
        /// Holds the last ad callback result, which is passed to every UpdateReplace; InitAdsButton
        /// clears it on each enable.
        /// </summary>
        private bool adsRewardGranted = false;
        /// <summary>
        /// Set once a reset has finished; after that, the ad callback marks the first card as
        /// collected instead of claiming.
        /// </summary>
        private bool rewardsReseted = false;

        public void CheckDailyRewardsWithDelay(float delay)
        {
            // The check runs only after the delay, so the window opens only if a reward is still
            // available at that moment and the level check in ShowWindow passes.
            CoroutinesHelper.StartActionAfterDelay(delay, () =>
            {
                if (ShowState == WindowShowState.ShouldBeShown)
                {
                    ShowWindow();
                }
            });
        }

        private void OnEnable()
        {
            // Because Init runs on every enable, each opening rebuilds all cards from the current
            // controller data.
            Init();
        }

        private void LateUpdate()
        {
            // Rare copies are faded first and pending card swaps applied after, so each swap still
            // waits for its card to be visible.
            UpdateRareItems();

            foreach (var item in rewards)
            {
                item.UpdateReplace(adsRewardGranted);
            }
        }

        private void Update()
        {
            UpdateTimer();

            repositionDelay += Time.deltaTime;
            if (repositionDelay > 0.2f)
            {
                repositionDelay = 0f;
                allItemsGrid.SortChilds();
            }
        }

        #region UI Events

        public void OnBtnClaim()
        {
            // The first reward being Ready is taken as having had a connection, and that value is
            // passed to GetDailyReward. The animator stays in waiting until CallBackGetDailyReward
            // sets claim to false, and clicks on cards are ignored in the meantime.
            var hadInternet = PlayFabDailyRewardsCtrl.Rewards[0].state == PlayFabDailyRewardsCtrl.Reward.State.Ready;

            PlayFabDailyRewardsCtrl.GetDailyReward(hadInternet, CallBackGetDailyReward);
            SetAnimatorState(ANIM_WAITING);

            ScrollToItem(_indexOfNext);
        }

        public void OnBuyPremium()
        {
            // Closing first fires OnWindowClose; the shop panel is then pushed and its premiums
            // section opened through the callback.
            OnBtnClose();

            // metrica
            Core.Metrica.Metrica.ReportEventShopEnter("DailyRewardBuyPremium");

            WindowManager.PushPanel(PanelType.ShopPanel, true, newPanel => newPanel.GetComponent<ShopPanel>().OnClickPremiums());
        }

        public void OnLostProgress()
        {
            // Requests a reward with true and leaves the rest to CallBackResetReward. Every card
            // not yet collected is queued to turn back into a closed or rare card, and the view
            // scrolls to the first day.
            PlayFabDailyRewardsCtrl.GetDailyReward(true, CallBackResetReward);
            SetAnimatorState(ANIM_WAITING);

            ReplaceRewardsToClosed();
            ScrollToItem(0);
        }

        public void OnBtnClose()
        {
            HideWindow();
        }

        #endregion

        protected void Init()
        {
            ShowAllItems();
            InitAdsButton();

            // While a reset is pending, the ad buttons are hidden and the reset state is shown;
            // otherwise the claim state is set to whether any reward is available.
            if (PlayFabDailyRewardsCtrl.RewardWillBeReseted())
            {
                UpdateAdsButtonState(false);

                SetAnimatorState(ANIM_RESET);
            }
            else
            {
                var autoAdQuestReady = PlayFabDailyRewardsCtrl.SomeRewardIsAvailable();

                SetAnimatorState(ANIM_CLAIM, autoAdQuestReady);
                UpdateAdsButtonState(true);
            }
        }

        private void InitAdsButton()
        {
            foreach (var btn in adsButtons)
            {
                btn.InitializeAdsButton(AdsCtrl.AdsType.DailyRewardAds, AdsButtonCallback, AdsButtonClick);
            }

            adsRewardGranted = false;
            rewardsReseted = false;
        }

        /// <summary>
        /// The buttons can be active only when the next reward's bundle holds at least one virtual
        /// currency; otherwise every button is hidden whatever willBeActive says.
        /// </summary>
        private void UpdateAdsButtonState(bool willBeActive)
        {
            if (PlayFabDailyRewardsCtrl.Rewards[_indexOfNext]?.catalogItem?.Bundle?.BundledVirtualCurrencies?.Count > 0)
            {
                foreach (var btn in adsButtons)
                {
                    btn.SetActive(willBeActive);
                }
            }
            else
            {
                foreach (var btn in adsButtons)
                {
                    btn.SetActive(false);
                }
            }
        }

        /// <summary>
        /// After an ad, the buttons are hidden. Before any reset, the ad result finishes as a
        /// normal claim; after a reset, it instead queues the first card as collected and ends the
        /// waiting state.
        /// </summary>
        private void AdsButtonCallback(bool result)
        {
            adsRewardGranted = result;

            UpdateAdsButtonState(false);

            if (!rewardsReseted)
            {
                OnBtnClaim();
            }
            else
            {
                if (rewards.Count > 0)
                {
                    rewards[0].prefabForReplacement = previewPrefabGeted;
                    rewards[0].fxPrefabForReplacement = grantingFxPrefab;
                }
                SetAnimatorState(ANIM_CLAIM, false);
            }
        }

        private void AdsButtonClick()
        {
            SetAnimatorState(ANIM_WAITING);
        }

        protected void UpdateTimer()
        {
            if (timeLabel == null)
            {
                return;
            }

            // Rewrites the time left until the next reward on every frame.
            timeLabel.text = PlayFabDailyRewardsCtrl.GetNextRewardTimeSpan().TimeSpanForGay(false);
        }

        protected void CallBackGetDailyReward(bool result, object resultItem)
        {
            // Only the first card in list order whose stored reward is still Ready gets the
            // collected prefab and the granting effect.
            foreach (var item in rewards)
            {
                if (item.handler.Reward.state == PlayFabDailyRewardsCtrl.Reward.State.Ready)
                {
                    item.prefabForReplacement = previewPrefabGeted;
                    item.fxPrefabForReplacement = grantingFxPrefab;
                    break;
                }
            }

            SetAnimatorState(ANIM_CLAIM, false);

            ShowNewItem(resultItem);
        }

        protected void CallBackResetReward(bool result, object resultItem)
        {
            StartCoroutine(CloseWhenReseted(result, resultItem));
        }

        /// <summary>
        /// Waits 0.75 seconds, then marks the first card as collected and shows the granted item.
        /// After that it sets rewardsReseted and makes the ad buttons follow the request's result,
        /// still subject to the next reward holding a currency.
        /// </summary>
        protected IEnumerator CloseWhenReseted(bool result, object resultItem)
        {
            yield return new WaitForSeconds(0.75f);

            if (rewards.Count > 0)
            {
                rewards[0].prefabForReplacement = previewPrefabGeted;
                rewards[0].fxPrefabForReplacement = grantingFxPrefab;
            }
            SetAnimatorState(ANIM_CLAIM, false);

            ShowNewItem(resultItem);

            rewardsReseted = true;
            UpdateAdsButtonState(result);
        }

        protected void ShowAllItems()
        {
            RemoveAllRewards();

            _indexOfNext = -1;

            // Closed gives the rare or plain closed prefab, WillBeReseted gives the reset-ready
            // one, Ready gives the ready one and Geted the collected one; any other state keeps
            // the closed prefab. A day whose prefab is null gets no card, so rewards can then be
            // shorter than Rewards.
            for (int i = 0; i < PlayFabDailyRewardsCtrl.Rewards.Count; i++)
            {
                var prefab = previewPrefabClosed;

                switch (PlayFabDailyRewardsCtrl.Rewards[i].state)
                {
                    case PlayFabDailyRewardsCtrl.Reward.State.Closed:
                        {
                            prefab = PlayFabDailyRewardsCtrl.Rewards[i].rare ? previewPrefabRare : previewPrefabClosed;
                            break;
                        }

                    case PlayFabDailyRewardsCtrl.Reward.State.WillBeReseted:
                        {
                            prefab = previewPrefabResetReady;
                            break;
                        }

                    case PlayFabDailyRewardsCtrl.Reward.State.Ready:
                        {
                            prefab = previewPrefabReady;
                            break;
                        }

                    case PlayFabDailyRewardsCtrl.Reward.State.Geted:
                        {
                            prefab = previewPrefabGeted;
                            break;
                        }

                    default:
                        break;
                }

                if (prefab == null)
                {
                    continue;
                }

                if (PlayFabDailyRewardsCtrl.Rewards[i].state == PlayFabDailyRewardsCtrl.Reward.State.Geted)
                {
                    // After the loop this holds the last collected day. The next day is that index
                    // plus one, clamped to the list. For example, with days 0 to 2 collected out
                    // of 7, the next index is 3. With none collected it is 0, because the +1 is
                    // applied to the starting -1.
                    _indexOfNext = i;
                }

                var rewardItem = new RewardItem();

                var obj = UIHelper.AddChild(allItemsGrid, prefab);
                var handler = obj.GetComponent<DailyRewardPreviewUIHandler>();
                // Days are shown one-based, so index 0 is day 1.
                handler.ShowItem(PlayFabDailyRewardsCtrl.Rewards[i], i + 1);
                handler.OnClick = OnClickReward;

                rewardItem.handler = handler;

                // A rare reward also gets a copy in the rare grid, which stays hidden until
                // UpdateRareItems fades it in.
                if (PlayFabDailyRewardsCtrl.Rewards[i].rare)
                {
                    obj = UIHelper.AddChild(rareItemsGrid, prefab);
                    handler = obj.GetComponent<DailyRewardPreviewUIHandler>();
                    handler.ShowItem(PlayFabDailyRewardsCtrl.Rewards[i], i + 1);
                    handler.Show(false);
                    handler.OnClick = OnClickReward;

                    rewardItem.rareHandler = handler;
                }

                rewards.Add(rewardItem);
            }

            rareItemsGrid.SortChilds();

            _indexOfNext = Mathf.Clamp(_indexOfNext + 1, 0, PlayFabDailyRewardsCtrl.Rewards.Count - 1);
            ScrollToItem(_indexOfNext, true);
        }

        protected void RemoveAllRewards()
        {
            // Cards are detached before Destroy so that the grids stop holding them right away,
            // before the new cards are added in the same frame.
            foreach (var item in rewards)
            {
                if (item.handler)
                {
                    item.handler.transform.parent = null;
                    Destroy(item.handler.gameObject);
                }
                if (item.rareHandler)
                {
                    item.rareHandler.transform.parent = null;
                    Destroy(item.rareHandler.gameObject);
                }
            }
            rewards.Clear();
        }

        /// <summary>
        /// Only queues the swaps, which UpdateReplace then carries out; cards that are already
        /// collected keep their prefab.
        /// </summary>
        protected void ReplaceRewardsToClosed()
        {
            foreach (var item in rewards)
            {
                if (item.handler && item.handler.Reward.state != PlayFabDailyRewardsCtrl.Reward.State.Geted)
                {
                    item.prefabForReplacement = item.handler.Reward.rare ? previewPrefabRare : previewPrefabClosed;
                    item.fxPrefabForReplacement = replacingFxPrefab;
                }
            }
        }

        /// <summary>
        /// Sets the chosen parameter to value and the other two to false; for example,
        /// SetAnimatorState(ANIM_CLAIM, false) clears all three.
        /// </summary>
        protected void SetAnimatorState(int param, bool value = true)
        {
            if (!animator)
            {
                return;
            }

            animator.SetBool(ANIM_RESET, value && param == ANIM_RESET);
            animator.SetBool(ANIM_CLAIM, value && param == ANIM_CLAIM);
            animator.SetBool(ANIM_WAITING, value && param == ANIM_WAITING);
        }

        protected void ScrollToItem(int targetIndex, bool fromRight = false)
        {
            // Removing the handler and then adding it keeps a single subscription however often
            // this method runs.
            dragSnapper.OnSnapEnded -= DragSnapperOnSnapEnded;
            dragSnapper.OnSnapEnded += DragSnapperOnSnapEnded;

            if (fromRight)
            {
                dragSnapper.ForceScrollToRight();
            }

            dragSnapper.speed = 0.5f;
            // The snapper is aimed one item before the target, so target 3 scrolls to item 2,
            // while target 0 stays at 0.
            dragSnapper.ScrollToItem(targetIndex == 0 ? 0 : targetIndex - 1);
        }

        private void DragSnapperOnSnapEnded(int i)
        {
            dragSnapper.enabled = false;
        }

        protected void UpdateRareItems()
        {
            foreach (var item in rewards)
            {
                if (item.rareHandler == null)
                {
                    continue;
                }
                // A rare copy shows while its main card lies to the right of rareClippingEdge in
                // world x; for example, a card at x 2 with the edge at x 1 shows.
                var show = item.handler.transform.position.x - rareClippingEdge.position.x > 0;

                item.rareHandler.ShowWithFade(show);
            }

            rareItemsGrid.SortChilds();
        }

        protected void OnClickReward(DailyRewardPreviewUIHandler handler)
        {
            // Opens the detail panel only while an animator exists and is not waiting, so taps
            // during a pending request do nothing.
            if (animator != null && !animator.GetBool(ANIM_WAITING))
            {
                ShowAboutRewardPanel(handler);
            }
        }

        protected void ShowAboutRewardPanel(DailyRewardPreviewUIHandler handler)
        {
            if (aboutRewardPanel == null)
            {
                return;
            }

            aboutRewardPanel.Show(handler);
        }

        /// <summary>
        /// Accepts either a catalog item or an item instance. For any other non-null type, the old
        /// item is still removed and the panel opens empty.
        /// </summary>
        protected void ShowNewItem(object obj)
        {
            if (obj == null || newItemPos == null || newItemPanel == null)
            {
                return;
            }

            if (_newItemObj != null)
            {
                Destroy(_newItemObj);
            }
            if (obj is PlayFab.ClientModels.CatalogItem)
            {
                _newItemObj = UIFactory.CreateItem(obj as PlayFab.ClientModels.CatalogItem, newItemPos.gameObject, UIFactory.GraphicType.DailyReward);
            }
            else if (obj is PlayFab.ClientModels.ItemInstance)
            {
                _newItemObj = UIFactory.CreateItem(obj as PlayFab.ClientModels.ItemInstance, newItemPos.gameObject, UIFactory.GraphicType.DailyReward);
            }

            newItemPanel.SetActive(true);
        }

        public void OnHideNewItem()
        {
            newItemPanel.SetActive(false);
        }

        public string WindowId => windowId;

        public WindowShowMoment ShowMoment => showMoment;

        public int WindowPriority => windowPriority;

        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;

        protected Action<IManageableWindow> onWindowClose;

        public Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            get
            {
                // The window should show only when the controller reports an available reward and
                // the list is not empty.
                if (PlayFabDailyRewardsCtrl.SomeRewardIsAvailable() && PlayFabDailyRewardsCtrl.Rewards.Count > 0)
                {
                    return WindowShowState.ShouldBeShown;
                }
                else
                {
                    return WindowShowState.ShouldBeNotShown;
                }
            }
        }

        public void ShowWindow()
        {
            // Nothing happens unless currentLevel is above zero, and in that case no close
            // callback fires either.
            if (PlayFabUserInfoCtrl.currentLevel > 0)
            {
                gameObject.SetActive(true);
            }
        }

        public void HideWindow()
        {
            // The window is deactivated before the callback, so the listener already sees it
            // hidden.
            gameObject.SetActive(false);

            onWindowClose?.Invoke(this);
        }
    }
}
