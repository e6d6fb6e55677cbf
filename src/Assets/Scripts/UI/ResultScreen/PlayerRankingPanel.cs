/*
 * Shows the rank tab of the result screen as a horizontal strip of rank handlers, indices 0 up to
 * 25, built around the previous rank and then stepped one rank at a time toward the new rank while
 * the scroll view follows. OnUpdateRank stores the rank data in static fields, so the data is not
 * tied to one panel instance. On the first frame the data flag is set and the panel is not yet
 * initialized, Update builds the strip and starts the animation once. A leaderboard request sent
 * alongside fills the rating entry when it returns. The presentation counts as finished after a
 * realtime delay or on dismissal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.SessionFinisher;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;
using UI.UGUI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class PlayerRankingPanel : MonoBehaviour, IFinishBoardTabPanel
    {
        /// <summary>
        /// Static, so values stored by OnUpdateRank on one instance are read by whichever
        /// instance's Update runs; Reset clears only this flag.
        /// </summary>
        private static bool _needShowRank;
        /// <summary>
        /// Full rank values; ShowRanking advances _oldRank one rank per pass until its rank index
        /// matches _newRank's.
        /// </summary>
        private static int _oldRank;
        private static int _newRank;
        private static int _oldRatingPosition;
        private static int _newRatingPosition;
        private static int _winstreakValue;
        private static bool _isWon;

        private const string WIN_RANK = "WinRank";
        private const string LOSE_RANK = "LoseRank";

        [SerializeField]
        protected UIRankHandler rankPrefab;
        [SerializeField]
        protected GameObject rankPos;
        [SerializeField]
        protected GameObject rankRatingGrid;
        [SerializeField]
        protected GameObject rankRatingEntryPrefab;
        [SerializeField]
        protected GameObject waitingRatingSprite;

        private bool initialized;
        private float _startedTime;
        [SerializeField]
        protected float transitionDelay = 4.0f;
        protected bool presentationFinished;
        protected Coroutine finishPresentationCoroutine;

        [SerializeField]
        private ScrollRect scrollRect;
        /// <summary>
        /// Scroll position from 0 to 1 last written to scrollRect; rank index i maps to i / 25.
        /// </summary>
        private float currentNormalizePosition;

        /// <summary>
        /// Indices into rankHandlers of the handler being animated and of the one the current step
        /// moves to; they differ by one during a step.
        /// </summary>
        private int currentRankHandlerId;
        private int nextRankHandlerId;
        private WaitForSecondsRealtime realtimeWaiter;
        [SerializeField]
        private GameObject winStreakObject;
        [SerializeField]
        private GameObject ratingCautionObject;
        
        private bool isLastGameRanked;
        private bool isAvaileable = true;
        private bool isAvaileableForAutoShow = true;

        /// <summary>
        /// An unchanged rank value at or above MAX_RANK counts toward RANK_SHOWN_COUNT; the
        /// win-streak badge needs a streak of at least WIN_STREAK_MIN_SHOWN_VALUE and an old rank
        /// value below MAX_WINSTREAK_RANK.
        /// </summary>
        private const int MAX_RANK = 10000;
        private const string RANK_SHOWN_COUNT = "RankingScreenShownCount";
        private const int MAX_SHOWN_RANK_VALUE = 3;
        private const int WIN_STREAK_MIN_SHOWN_VALUE = 3;
        private const int MAX_WINSTREAK_RANK = 20000;
        protected OnTabPanelPresentationFinished onPresentationFinishedCallback;

        private List<UIRankHandler> rankHandlers = new List<UIRankHandler>();
		public Action<GameObject> OnPanelShow { get; set; }

		private void Awake()
        {
            this.initialized = false;
        }

        private void OnEnable()
        {
            if (!initialized)
            {
                // First enable only: after transitionDelay real seconds, the tab reports its
                // presentation as finished.
                finishPresentationCoroutine = StartCoroutine(FinishPresentationWithDelayCoroutine());
            }
            else
            {
                this.winStreakObject.SetActive(false);

                // Once the strip is built, later enables redraw each handler at the new rank with
                // no animation and hide the win-streak badge.
                if (rankHandlers.Count >= 25)
                {
                    this.OverrideRanks();
                }
            }

            if (OnPanelShow != null)
            {
                OnPanelShow.Invoke(this.gameObject);
            }
        }

        private void Update()
        {
             // Runs once: ShowRanking sets initialized, so later frames skip this even though
             // _needShowRank stays true.
             if (!initialized && _needShowRank)
             {
                this.ShowRanks();
             }
        }

        private void ShowRanks()
        {
            // One 0.1 second realtime wait, reused for every scroll frame in ShowRankCoroutine.
            realtimeWaiter = new WaitForSecondsRealtime(0.1f);
            SetWinStreakObject();
            this.CompileAllRanks(_oldRank);
            this.StartCoroutine(this.RankToMiddleCoroutine(UIRankTools.RankFromFullRankValue(_oldRank)));
            _needShowRank = true;
            this.ShowRanking();
        }

        private IEnumerator RankToMiddleCoroutine(float currentRank)
        {
            // Waits one frame after the handlers are added before setting the scroll position;
            // rank index 5 gives 5 / 25 = 0.2.
            yield return null;
            this.currentNormalizePosition = currentRank / 25.0f;
            this.scrollRect.horizontalNormalizedPosition = this.currentNormalizePosition;
        }

        private void CompileAllRanks(int rankValue)
        {
            // Ranks below the old one are drawn completed with GetStarsForRank's star count, the
            // old rank large with its exact value, and the ranks above it greyed with values of
            // 1000 times the index: with rank index 3, that is handlers 0-2, 3 and 4-25.
            for (int i = 0; i < UIRankTools.RankFromFullRankValue(rankValue); i++)
            {
                this.CompileRank(1000 * i + UIRankTools.GetStarsForRank(i), isCompleted: true, isBigPicture: false);
            }

            this.CompileRank(rankValue, isCompleted: true, isBigPicture: true);
            // The old rank's handler is the last one added at this point, so its list index equals
            // its rank index.
            this.currentRankHandlerId = this.rankHandlers.Count - 1;
            this.nextRankHandlerId = this.currentRankHandlerId;

            for (int i = UIRankTools.RankFromFullRankValue(rankValue) + 1; i <= 25; i++)
            {
                this.CompileRank(1000 * i, isCompleted: false, isBigPicture: false);
            }
        }

        private UIRankHandler CompileRank(int rankValue, bool isCompleted, bool isBigPicture)
        {
            UIRankHandler rankHandler = UITools.AddChild<UIRankHandler>(this.rankPos, this.rankPrefab);
            rankHandler.SetRank(rankValue, withStars: true, animationState: isBigPicture);
            rankHandler.SetCharacterType(Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.SelectedCharacter);
            rankHandler.SetGrayscaleState(isCompleted ? 0 : 1);
            this.rankHandlers.Add(rankHandler);

            return rankHandler;
        }

        private void OverrideRanks()
        {
            // Same layout as CompileAllRanks, but for _newRank, rewriting the existing handlers by
            // index instead of adding new ones.
            int i = 0;
            for (; i < UIRankTools.RankFromFullRankValue(_newRank); i++)
            {
                this.OverrideRank(1000 * i + UIRankTools.GetStarsForRank(i), false, i);
            }

            this.OverrideRank(_newRank, true, i);
            this.currentRankHandlerId = this.rankHandlers.Count - 1;
            this.nextRankHandlerId = this.currentRankHandlerId;

            for (int j = i + 1; j <= 25; j++)
            {
                this.OverrideRank(1000 * j, false, j, isCompleted: false);
            }
        }

        private void OverrideRank(int rankValue, bool isBigPicture, int index, bool isCompleted = true)
        {
            this.rankHandlers[index].SetRank(rankValue, withStars: true, animationState: isBigPicture);
            this.rankHandlers[index].SetGrayscaleState(isCompleted ? 0 : 1);
        }

        private void ShowRanking(float animationDelay = 1)
        {
            // Moves on to the handler reached by the previous step before deciding the next one.
            currentRankHandlerId = nextRankHandlerId;
            initialized = true;

            // Same rank index: the current handler animates straight to the new value, and the
            // chain ends with no callback.
            if (UIRankTools.RankFromFullRankValue(_oldRank) == UIRankTools.RankFromFullRankValue(_newRank))
            {
                rankHandlers[currentRankHandlerId].AnimateToRank(_newRank, animationDelay, null);
                return;
            }
            int tempRank = _oldRank;
            nextRankHandlerId = currentRankHandlerId;
            // Each pass moves one rank. Going up, the handler animates to ValidateRank(_oldRank +
            // 5) and _oldRank becomes (index + 1) * 1000, so from index 3 it becomes 4000. Going
            // down, the handler animates to its own rank's index * 1000 and _oldRank becomes
            // (index - 1) * 1000.
            if (_newRank > _oldRank)
            {
                nextRankHandlerId++;
                tempRank = UIRankTools.ValidateRank(_oldRank + 5);

                _oldRank =  (UIRankTools.RankFromFullRankValue(_oldRank) + 1) * 1000;
            }
            else
            {
                nextRankHandlerId--;
                tempRank = UIRankTools.RankFromFullRankValue(_oldRank) * 1000;

                _oldRank = (UIRankTools.RankFromFullRankValue(_oldRank) - 1) * 1000;
            }

            // ToNextRank runs when this animation ends and continues the chain.
            rankHandlers[currentRankHandlerId].AnimateToRank(tempRank, animationDelay, ToNextRank);
        }

        private void ToNextRank()
        {
            // Scrolls toward the rank index of the already advanced _oldRank.
            this.StartCoroutine(ShowRankCoroutine(UIRankTools.RankFromFullRankValue(_oldRank) / 25.0f));
        }

        private IEnumerator ShowRankCoroutine(float positionToMove)
        {
            // Speed equals the distance, so each scroll takes about one real second whatever its
            // length: from 0.12 to 0.16 it moves 0.04 per second.
            var rankSpeed = Mathf.Abs(positionToMove - currentNormalizePosition);
            var previousTime = Time.unscaledTime;
            // An index outside 0-25 ends the chain here without scrolling.
            if (nextRankHandlerId < 0 || nextRankHandlerId > 25)
            {
                yield break;
            }

            rankHandlers[currentRankHandlerId].SetSize(false);
            // Going down, the handler being left turns grayscale; going up, it stays completed.
            rankHandlers[currentRankHandlerId].SetGrayscaleState(currentRankHandlerId > nextRankHandlerId ? 1 : 0);
            // The exact comparison ends the loop because MoveTowards returns the target exactly
            // once it is within one step.
            while (currentNormalizePosition != positionToMove)
            {
                currentNormalizePosition = Mathf.MoveTowards(currentNormalizePosition, positionToMove, rankSpeed * (Time.unscaledTime - previousTime));
                scrollRect.horizontalNormalizedPosition = currentNormalizePosition;
                previousTime = Time.unscaledTime;
                yield return realtimeWaiter;
            }

            // Starts the next pass with a 0.1 second delay instead of the first pass's 1 second.
            ShowRanking(0.1f);
        }

        private void SetWinStreakObject()
        {
            // A streak of 3 with an old rank value of 15000 shows the badge; nothing here hides
            // it, only a later OnEnable.
            if (_winstreakValue >= WIN_STREAK_MIN_SHOWN_VALUE && MAX_WINSTREAK_RANK > _oldRank)
            {
                winStreakObject.SetActive(true);
            }
        }

        public static void Reset()
        {
            _needShowRank = false;
        }

        public void OnUpdateRank(FinishGameData finishGameData)
        {
            // Only stores data; the strip is built on the next Update of an enabled panel that is
            // not yet initialized.
            _needShowRank = true;
            isLastGameRanked = finishGameData.IsRankedGame;
            this.SetAvaileableValue(finishGameData.NewRank, finishGameData.PreviousRank);
            _oldRank = finishGameData.PreviousRank;
            _newRank = finishGameData.NewRank;
            _oldRatingPosition = finishGameData.PreviousMMRPosition;
            // Counts as a win unless the null-conditional chain reaches a session finisher.
            _isWon = true;
            if (Core.Client.Game?.Data?.ModeData?.SessionFinisher != null)
            {
                _isWon = Core.Client.Game.Data.ModeData.SessionFinisher.IsGameWinned;
            }

            // Filled in when the leaderboard request returns.
            _newRatingPosition = 0;
            _winstreakValue = finishGameData.WinStreak;
            // OnLateUpdateRankStatistic handles the reply to this request for the MMRstat
            // leaderboard around the player.
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnLateUpdateRankStatistic, null);
        }

        private void SetAvaileableValue(int newRank, int oldRank)
        {
            // For an unchanged rank at or above 10000, the rating grid is hidden and the saved
            // counter goes to 1, 2 and 3 over the first three such games (GetInt gives 0 for a
            // missing key); from the fourth on, the tab is no longer auto-presented.
            if (newRank == oldRank && oldRank >= MAX_RANK)
            {
                this.rankRatingGrid.SetActive(false);
                int value = PlayerPrefs.GetInt(RANK_SHOWN_COUNT);
                if (value < MAX_SHOWN_RANK_VALUE)
                {
                    value++;
                    PlayerPrefs.SetInt(RANK_SHOWN_COUNT, value);
                }
                else
                {
                    this.isAvaileableForAutoShow = false;
                }
            }
        }

        private void OnLateUpdateRankStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            // Unity's overloaded equality makes this true when the component was destroyed before
            // the reply arrived.
            if (this == null)
            {
                return;
            }

            // The waiting indicator is hidden on failure as well as on success.
            if (this.waitingRatingSprite != null)
            {
                this.waitingRatingSprite.SetActive(false);
            }

            if (!result)
            {
                return;
            }

            // -1 means the player was not found; if several entries match, the last one wins.
            int position = -1;
            if(leaderboard != null && leaderboard.Count > 0)
            { 
                foreach (var entry in leaderboard)
                {
                    if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
                    {
                        position = entry.Position;
                    }
                }
            }

            if (position >= 0)
            {
                _newRatingPosition = position;
                this.ShowRankRatingTable(leaderboard);
            }
        }

        private void ShowRankRatingTable(List<PlayerLeaderboardEntry> leaderboard)
        {
            if (leaderboard == null || leaderboard.Count <= 0)
            {
                return;
            }

            foreach (var entry in leaderboard)
            {
                if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
                {
                    // One rating row is added for each entry with the player's ID, using the old
                    // position stored by OnUpdateRank.
                    GameObject rankRatingPrefab = Assets.Scripts.UI.Common.UITools.AddChild(this.rankRatingGrid.gameObject, this.rankRatingEntryPrefab);
                    PlayerRankingUIHandler rankRatingHandler = rankRatingPrefab.GetComponent<PlayerRankingUIHandler>();
                    rankRatingHandler.InitializeWithEntryData(entry, _oldRatingPosition, _isWon);
                }
            }
        }

        private IEnumerator FinishPresentationWithDelayCoroutine()
        {
            // A realtime wait, so the delay is not affected by the time scale.
            yield return new WaitForSecondsRealtime(this.transitionDelay);
            this.presentationFinished = true;

            // Clears the stored handle, so a later OnDismissTabPanel finds nothing to stop.
            if (this.finishPresentationCoroutine != null)
            {
                this.StopCoroutine(finishPresentationCoroutine);
                this.finishPresentationCoroutine = null;
            }
        }

        // Interface Implementation

        public FinishBoardTabType GetPanelTabType()
        {
            return FinishBoardTabType.PlayerRankingTab;
        }

        public bool PresentationFinished()
        {
            return this.presentationFinished;
        }

        public bool IsAvaialble()
        {
            return true;
        }

        public bool CouldBeInterrupted()
        {
            return true;
        }

        public bool ShouldBeAutoPresented()
        {
            // False once SetAvaileableValue has used up the unchanged-rank counter.
            return this.isAvaileableForAutoShow;
        }

        public void OnDismissTabPanel()
        {
            // Dismissing ends the presentation at once and cancels the pending delay.
            this.presentationFinished = true;

            if (this.finishPresentationCoroutine != null)
            {
                this.StopCoroutine(finishPresentationCoroutine);
                this.finishPresentationCoroutine = null;
            }
        }

        public OnTabPanelPresentationFinished OnPresentationFinished
        {
            get
            {
                return this.onPresentationFinishedCallback;
            }
            set
            {
                this.onPresentationFinishedCallback = value;
            }
        }
    }

}
