/*
 * Runs the end-of-season reward sequence as a managed window. It fills the labels with the
 * finished season and its highest rank, and gets the granted item ids from one of two places: a
 * claim request started as the window opens, or JSON saved earlier in PlayerPrefs. Pressing claim
 * hides the info window and polls _responseReceived until the items are in. Three taps then open a
 * chest, and half a second later one card is laid out per granted item. Clicking a card scrolls
 * the dragSnapper, and selection follows OnSnapEnded. Once every card is open, a background tap
 * removes the cards, deletes the saved key, hides the panel and notifies the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using PlayFab.Json;

using SolleTia.BackEnd;
using Assets.Scripts.UI.ResultScreen;


namespace UI.UGUI
{

	public class ClaimSeasonRewardsPanel : MonoBehaviour, IManageableWindow
	{

        [SerializeField]
        [Header("IManageableWindow settings")]
		protected string windowId;
        [SerializeField]
		protected WindowShowMoment showMoment;
        [SerializeField]
		protected int windowPriority;
        [SerializeField]
		protected int maxWindowsStackSizeToShow;

		/// <summary>
		/// Assigned through OnWindowClose; HideWindow invokes it with this panel each time the
		/// window closes.
		/// </summary>
		protected Action<IManageableWindow> onWindowClose;

        [SerializeField]
        [Header("Internal settings")]
        protected Text seasonInfoPart1Label;
        [SerializeField]
        protected Text seasonInfoPart2Label;
        [SerializeField]
        protected Button claimRewardsButton;
        [SerializeField]
        protected GameObject claimRewardsWindow;
        [SerializeField]
        protected GameObject seasonRewardCardPrefab;
        [SerializeField]
        protected GameObject seasonRewardsGrid;
        [SerializeField]
        protected Text seasonMaxRankLabel;
        [SerializeField]
        protected GameObject chestSlotObject;
        [SerializeField]
        protected Animator chestSlotAnimator;
        [SerializeField]
        protected AudioClip showCardsSound;
        [SerializeField]
        protected AudioClip showChestSound;
        [SerializeField]
        protected GameObject closeRewardButton;            
        [SerializeField]
        protected GameObject seasonRewardScreenTitle;
        [SerializeField]
        protected DragSnapper dragSnapper;

        /// <summary>
        /// The -1 values mean not initialised; one of the two Init methods overwrites them before
        /// the labels are built.
        /// </summary>
        private int maxReachedRank = -1;
        private int seasonIndex = -1;
        private int currentIndex = -1;
        /// <summary>
        /// Counts chest taps since ShowSeasonRewardChest reset it to 0; taps 1, 2 and 3 map to the
        /// open-1, open-2 and open-3 triggers.
        /// </summary>
        private int _chestTapCounter;
        /// <summary>
        /// Set by ShowCards; OnTapBackground ignores taps until it is true, so the chest stage
        /// cannot close the window.
        /// </summary>
        private bool _cardShowed;
        /// <summary>
        /// Set by the claim callback or by the saved-data path;
        /// WaitForGrantedSeasonRewardsCoroutine polls it.
        /// </summary>
        private bool _responseReceived;
        private Animator _animator;
        /// <summary>
        /// After InitCardsWithSeasonRewards it is sorted by on-screen x, left to right, so
        /// OnSnapEnded can index it with the snap index.
        /// </summary>
        private List<SeasonRewardPlaceholderHandler> rewardCardUIHandlerList = new List<SeasonRewardPlaceholderHandler>();
        private List<string> grantedSeasonRewardItems = new List<string>();
        private SeasonRewardPlaceholderHandler selectedRewardCardHandler;
		private Coroutine waitForResponceCoroutine;

		void Awake()
		{
			// Forces the panel animator into its default state and drops any pending showCards
			// trigger before the sequence starts.
			_animator = GetComponent<Animator>();
			_animator.SetTrigger("default");
			_animator.ResetTrigger("showCards");
		}

        void OnEnable()
        {
            // Subscribes here and unsubscribes in OnDisable, so re-enabling the panel never adds a
            // second handler and a disabled panel ignores snaps.
            dragSnapper.OnSnapEnded += OnSnapEnded;
        }

        void OnDisable()
        {
            dragSnapper.OnSnapEnded -= OnSnapEnded;
        }

        /// <summary>
        /// Moves the IsSelected flag from the previous card to the one at the snap index; the index
        /// must be within the card list. Example: snapping from 0 to 2 clears card 0 and selects
        /// card 2, while snapping to the current card changes nothing.
        /// </summary>
        void OnSnapEnded(int index)
        {
            currentIndex = index;
            if (rewardCardUIHandlerList.Count > 0)
            {
                SeasonRewardPlaceholderHandler newSelectedRewardHandler = rewardCardUIHandlerList[currentIndex];

                if (selectedRewardCardHandler != newSelectedRewardHandler)
                {
                    if (selectedRewardCardHandler != null)
                        selectedRewardCardHandler.IsSelected = false;
                    if (newSelectedRewardHandler != null)
                        newSelectedRewardHandler.IsSelected = true;
                    selectedRewardCardHandler = newSelectedRewardHandler;
                }
            }
        }

        /// <summary>
        /// Starts the server claim as soon as the window is shown, so the response may already be
        /// in when the player presses claim. The callback stores the granted ids, which may be
        /// null; InitCardsWithSeasonRewards then builds no cards.
        /// </summary>
        public void InitWithSeasonData(int maxRank, int newSeasonIndex)
        {
            chestSlotObject.SetActive(false);
            claimRewardsWindow.SetActive(true);
            closeRewardButton.SetActive(false);
            seasonRewardScreenTitle.SetActive(false);
            claimRewardsButton.gameObject.SetActive(true);
            maxReachedRank = maxRank;
            seasonIndex = newSeasonIndex;
            seasonMaxRankLabel.text = UIRankTools.RankToString(maxReachedRank);
            seasonInfoPart1Label.text = string.Format(Localization.Get("season_rewards_screen_info_part1_label"), seasonIndex, UIRankTools.RankToString(maxReachedRank, false));
            seasonInfoPart2Label.text = string.Format(Localization.Get("season_rewards_screen_info_part2_label"), UIRankTools.RankToString(maxReachedRank, false));
            PlayFabCtrl.CallbackSeasonRewards callback = (bool claimResult, string claimErrorMessage, List<string> grantedItems) =>
            {
                grantedSeasonRewardItems = grantedItems;
                _responseReceived = true;
                PlayFabInventoryCtrl.UpdateInventory();
            };
            PlayFabSeasonCtrl.ClaimSeasonRewards(callback);
        }

        /// <summary>
        /// Restores a reward that was saved but not yet shown. The JSON is a string-to-string map
        /// whose "grantedItems" value is itself a JSON list, and a missing key throws. No server
        /// call is made, so the response flag is set at once.
        /// </summary>
        public void InitWithPreviouslySavedSeasonRewardData()
        {
            chestSlotObject.SetActive(false);
            claimRewardsWindow.SetActive(true);
            closeRewardButton.SetActive(false);
            seasonRewardScreenTitle.SetActive(false);
            claimRewardsButton.gameObject.SetActive(true);
            string seasonRewardsPlayerPrefsJSON = PlayerPrefs.GetString(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey());
            var rewardsData = JsonWrapper.DeserializeObject<Dictionary<string, string>>(seasonRewardsPlayerPrefsJSON);
            maxReachedRank = Convert.ToInt32(rewardsData["maxRankAchieved"]);
            seasonIndex = Convert.ToInt32(rewardsData["finishedSeasonIndex"]);
            grantedSeasonRewardItems = JsonWrapper.DeserializeObject<List<string>>(rewardsData["grantedItems"]);
            _responseReceived = true;
            seasonMaxRankLabel.text = UIRankTools.RankToString(maxReachedRank);
            seasonInfoPart1Label.text = string.Format(Localization.Get("season_rewards_screen_info_part1_label"), seasonIndex, UIRankTools.RankToString(maxReachedRank, false));
            seasonInfoPart2Label.text = string.Format(Localization.Get("season_rewards_screen_info_part2_label"), UIRankTools.RankToString(maxReachedRank, false));
        }

        /// <summary>
        /// Counts opened cards, treating the clicked card as opened when it is already the selected
        /// one, because that click opens it. Example: 3 cards, 2 open, clicking the selected third
        /// gives 3, so the close button appears. The return value tells the card whether it was the
        /// selected one.
        /// </summary>
        bool OnClickSeasonReward(SeasonRewardPlaceholderHandler handler)
        {
            ScrollToSeasonReward(handler);
            int openCardsCounter = 0;
            bool isSelectedHandler = selectedRewardCardHandler == handler;
            foreach (var rewardUIHandler in rewardCardUIHandlerList)
            {
                if (rewardUIHandler.SeasonRewardOpened())
                    openCardsCounter += 1;
                else if (isSelectedHandler && rewardUIHandler == handler)
                    openCardsCounter += 1;
            }
            if (openCardsCounter == rewardCardUIHandlerList.Count)
                closeRewardButton.SetActive(true);
            return selectedRewardCardHandler == handler;
        }

        void ScrollToSeasonReward(SeasonRewardPlaceholderHandler handler)
        {
            // Uses the card's index among the grid's active children as the item index passed to
            // the snapper.
            int targetIdx = seasonRewardsGrid.transform.GetActiveChildElementIndex(handler.gameObject);
            dragSnapper.ScrollToItem(targetIdx, targetIdx == 0);
        }

        void InitCardsWithSeasonRewards(List<string> grantedItems)
        {
            // Clears the list and destroys the old children first, so repeated calls never leave
            // stale cards; one card is made per id, duplicates included.
            rewardCardUIHandlerList.Clear();
            seasonRewardsGrid.DestroyAllChilds();
            if (grantedItems != null)
            {
                foreach (var szn in grantedItems)
                {
                    GameObject newHandlerObject = UIHelper.AddChild(seasonRewardsGrid, seasonRewardCardPrefab);
                    SeasonRewardPlaceholderHandler handler = newHandlerObject.GetComponent<SeasonRewardPlaceholderHandler>();
                    handler.ConfigureSeasonRewardCard(szn, new SeasonRewardPlaceholderHandler.OnClickDelegate(OnClickSeasonReward));
                    rewardCardUIHandlerList.Add(handler);
                }
            }
            // Sorting the list by local x after SortChilds makes list order match the visible
            // order that snap indexes refer to.
            seasonRewardsGrid.SortChilds();
            rewardCardUIHandlerList.Sort(delegate (SeasonRewardPlaceholderHandler x, SeasonRewardPlaceholderHandler y)
            {
                return (x.transform.localPosition.x).CompareTo(y.transform.localPosition.x);
            });

        }

        /// <summary>
        /// Returns true for an empty card list, since no card is left unopened.
        /// </summary>
        bool AllRewardsOpened()
        {
            bool result = true;
            foreach (var handler in rewardCardUIHandlerList)
            {
                if (!handler.SeasonRewardOpened())
                {
                    result = false;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Resets the panel animator to default, shows the chest and clears any stale open
        /// triggers. The tap counter restarts at 0 so the next tap counts as the first.
        /// </summary>
        void ShowSeasonRewardChest()
        {
            UIHelper.PlayAudioClip(showChestSound);
            chestSlotObject.SetActive(true);
            _animator.SetTrigger("default");
            _animator.ResetTrigger("showCards");
            chestSlotAnimator.SetTrigger("show");
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            _chestTapCounter = 0;
        }

        void ShowCards()
        {
            // Set before the cards are built so background taps are accepted from here on.
            _cardShowed = true;
            seasonRewardScreenTitle.SetActive(true);
            InitCardsWithSeasonRewards(grantedSeasonRewardItems);
            _animator.SetTrigger("showCards");
            UIHelper.PlayAudioClip(showCardsSound);
        }

        public void TapOnSeasonRewardChest()
        {
            // Clears every open trigger on each tap so only the current stage's trigger is
            // pending. Taps after the third still play the sound but set no trigger and start no
            // second coroutine.
            chestSlotAnimator.ResetTrigger("open-1");
            chestSlotAnimator.ResetTrigger("open-2");
            chestSlotAnimator.ResetTrigger("open-3");
            _chestTapCounter += 1;
            var randomizedSound = chestSlotObject.GetComponentInChildren<RandomizedSound>();
            if (randomizedSound != null) {
                randomizedSound.PlayRandomizedSound();
            }
            if (_chestTapCounter == 1)
            {
                chestSlotAnimator.SetTrigger("open-1");
            }
            if (_chestTapCounter == 2)
            {
                chestSlotAnimator.SetTrigger("open-2");
            }
            if (_chestTapCounter == 3)
			{
				chestSlotAnimator.ResetTrigger("open-1");
                chestSlotAnimator.ResetTrigger("open-2");
				chestSlotAnimator.SetTrigger("open-3");
				StartCoroutine(WaitForCardsShowCoroutine());
			}
        }

		public void OnClaimSeasonRewardsPressed()
		{
			claimRewardsWindow.SetActive(false);
			// Keeps the coroutine handle; the claim callback may arrive before or after this
			// press.
			waitForResponceCoroutine = StartCoroutine(WaitForGrantedSeasonRewardsCoroutine());
		}
		IEnumerator WaitForGrantedSeasonRewardsCoroutine()
        {
			// Checks every half second of real time, so a zero timeScale does not stall it; if the
			// flag is already set, the chest appears on the same frame.
			while (!_responseReceived)
			{
				yield return new WaitForSecondsRealtime(0.5f);
			}
			if (waitForResponceCoroutine != null)
			{
				StopCoroutine(waitForResponceCoroutine);
				waitForResponceCoroutine = null;
			}
			ShowSeasonRewardChest();
        }

        IEnumerator WaitForCardsShowCoroutine()
        {
            // Delays the cards by half a real-time second so the final chest-opening animation can
            // play first.
            yield return new WaitForSecondsRealtime(0.5f);
            ShowCards();
        }

        public void OnTapBackground()
        {
            if (!_cardShowed) return;

            // Closes only when every card is open. Deleting the saved key stops ShowState from
            // requesting this window again through that key.
            if (AllRewardsOpened())
            {
                rewardCardUIHandlerList.Clear();
                seasonRewardsGrid.DestroyAllChilds();
                PlayerPrefs.DeleteKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey());
                HideWindow();
            }
        }

        public string WindowId { get { return windowId; } }
        public WindowShowMoment ShowMoment { get { return showMoment; } }
        public int WindowPriority { get { return windowPriority; } }
        public int MaxWindowsStackSizeToShow { get { return maxWindowsStackSizeToShow; } }

        public Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            get
            {
                // Reports ResultNotReady until season data is fetched. After that the window
                // should be shown if the live season state needs a claim or a saved reward is
                // still pending.
                if (PlayFabSeasonCtrl.PlayerSeasonDataFetched)
                {
                    if (PlayFabSeasonCtrl.CheckPlayerSeasonState() || PlayerPrefs.HasKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey()))
                        return WindowShowState.ShouldBeShown;
                    else
                        return WindowShowState.ShouldBeNotShown;
                }
                else
                    return WindowShowState.ResultNotReady;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            // Prefers live season data over saved data; if neither applies, the panel is activated
            // with no new data.
            if (PlayFabSeasonCtrl.CheckPlayerSeasonState())
                InitWithSeasonData(PlayFabSeasonCtrl.SeasonMaxRankAchieved, PlayFabSeasonCtrl.LastPlayerSeasonId);
            else if (PlayerPrefs.HasKey(PlayFabSeasonCtrl.SeasonRewardsPlayerPrefsKey()))
                InitWithPreviouslySavedSeasonRewardData();
        }

        public void HideWindow()
        {
            // Deactivates the panel first, then notifies the manager with this panel.
            gameObject.SetActive(false);
            if (onWindowClose != null)
                onWindowClose(this);
        }

    }

}
