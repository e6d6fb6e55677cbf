/*
 * Shows the player's ranking screen. On enable it fills the rank, match counts, win ratio and
 * season info, then opens the global leaderboard tab. Each tab issues three requests: the player's
 * own entry, entries around the player, and the top entries. Their callbacks store results in
 * static caches that outlive the panel, and a tab's grid is drawn only once all three are present.
 * Fetch timestamps limit refetching to once per updateTableDelay seconds, or a third of that while
 * the cache is empty. A failed callback resets its timestamp, and logging out clears every cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class StatisticsPanel : MonoBehaviour
    {
        [SerializeField]
        public GameObject rankPrefab;

        [SerializeField]
        public GameObject rankHolder;

        /// <summary>
        /// Created lazily through the Rank property and reused on later enables.
        /// </summary>
        private RankUIHandler savedRank;

        [SerializeField]
        public Text seasonTitleLabel;

        [SerializeField]
        public Text seasonPeriodLabel;

        [SerializeField]
        public Text seasonMaxrankLabel;

        [SerializeField]
        protected Text matchCountLabel;

        [SerializeField]
        protected Text matchWinsLabel;

        [SerializeField]
        protected Text matchWinRatioLabel;

        [SerializeField]
        protected Text rankNumberLabel;

        [SerializeField]
        protected Text rankLabel;

        [SerializeField]
        public GameObject seasonRewardWindow;

        [SerializeField]
        public GameObject rankRatingEntryPrefab;

        [SerializeField]
        public GameObject ratingTableGrid;

        [SerializeField]
        public GameObject friendsRatingTableGrid;

        [SerializeField]
        public GameObject waitingTableSprite;

        [SerializeField]
        public GameObject waitingFriendsTableSprite;

        [SerializeField]
        public GameObject globalTable;

        [SerializeField]
        public GameObject friendsTable;

        [SerializeField]
        public Text globalTableIndicator;

        [SerializeField]
        public Text friendsTableIndicator;

        [SerializeField]
        public Color selectedBtnColor;

        [SerializeField]
        public Color deselectedBtnColor;

        /// <summary>
        /// Upper bound on grid rows, and the size requested from each around-player and top query.
        /// </summary>
        public int countPlayersInTable = 8;

        /// <summary>
        /// Number of top entries placed first when the local player is not in the top list.
        /// </summary>
        public int countPlayersInTop = 3;

        /// <summary>
        /// Seconds between server fetches for one tab while its cache is filled.
        /// </summary>
        public float updateTableDelay = 60;
        /// <summary>
        /// Static so that throttling survives destroying and recreating the panel. The MinValue
        /// start makes the first elapsed time enormous, so the first press always fetches.
        /// </summary>
        protected static float _lastUpdateTableTime = float.MinValue;

        protected static float _lastUpdateFriendTableTime = float.MinValue;

        /// <summary>
        /// Static caches per tab; a null entry means that result has not arrived since the last
        /// fetch began.
        /// </summary>
        protected static PlayerLeaderboardEntry _savedSelfLeaderboard = null;
        protected static List<PlayerLeaderboardEntry> _savedLeaderboard = null;
        protected static List<PlayerLeaderboardEntry> _savedTopLeaderboard = null;
        protected static PlayerLeaderboardEntry _savedFriendsSelfLeaderboard = null;
        protected static List<PlayerLeaderboardEntry> _savedFriendsLeaderboard = null;
        protected static List<PlayerLeaderboardEntry> _savedFriendsTopLeaderboard = null;

        protected bool _waitingGlobalTableCallbak = false;
        protected bool _waitingFriendsTableCallbak = false;

        private RankUIHandler Rank
        {
            get
            {
                // Instantiates the rank prefab under rankHolder on first use. If AddChild yields
                // null, Rank stays null, which OnEnable tolerates with ?.
                if (savedRank == null)
                    savedRank = rankHolder.AddChild(rankPrefab)?.GetComponent<RankUIHandler>();

                return savedRank;
            }
        }

        void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so logouts are seen even while the
            // panel is disabled.
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            seasonRewardWindow.SetActive(false);
        }

        void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        /// <summary>
        /// Clears all cached boards and fetch timers on log out, so the next tab press fetches
        /// fresh data for the new account.
        /// </summary>
        private void OnLogOut()
        {
            _savedLeaderboard = null;
            _savedTopLeaderboard = null;
            _savedSelfLeaderboard = null;
            _savedFriendsSelfLeaderboard = null;
            _savedFriendsLeaderboard = null;
            _savedFriendsTopLeaderboard = null;
            _lastUpdateTableTime = float.MinValue;
            _lastUpdateFriendTableTime = float.MinValue;
        }

        public void OnBack()
        {
            WindowManager.PopCurrentPanel();
            // After leaving, lets the tutorial controller, if one exists, pick a tutorial for the
            // screen now shown.
            DynamicTutorialsController.Instance?.RaiseSuitableTutorial();
        }

        private void OnEnable()
        {
            // Marks the panel as open; OnDisable registers it as closed.
            UIPanelsHandler.RegisterPanel(HandledPanel.Statistic, true);

            Rank?.Show(true);

            int rankId = UIRankTools.RankFromFullRankValue(PlayFabUserInfoCtrl.rank);
            rankNumberLabel.text = UIRankTools.RankToString(PlayFabUserInfoCtrl.rank);
            rankLabel.text = UIRankTools.RankFullStringRepresentation(rankId);

            UpdateStatistics();
            // Every enable opens on the global tab, which may fetch or just redraw from cache.
            OnRatingTable();
            UpdateSeasonInfo();
        }

        protected void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Statistic, false);
        }

        private void UpdateStatistics()
        {
            int countOfMatches = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT);
            int countOfWins = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_WINS);
            int mmr = PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MMR) % 1000000;
            // Percentage of wins, guarded against zero matches: 7 wins of 20 gives 35.
            float winRatio = countOfMatches == 0 ? 0 : countOfWins * 100f / countOfMatches;

            matchCountLabel.text = countOfMatches.ToString();
            matchWinsLabel.text = countOfWins.ToString();
            // The "##.###" format turns zero into an empty string, so zero is written out
            // explicitly; 33.3333 shows as "33.333%".
            matchWinRatioLabel.text = winRatio == 0 ? "0%" : winRatio.ToString("##.###") + "%";
        }

        private void UpdateSeasonInfo()
        {
            // A negative max rank means it is not loaded yet, so user info is requested and the
            // label is set in the callback from whatever value is then stored.
            if (PlayFabSeasonCtrl.SeasonMaxRankAchieved < 0)
            {
                Action<bool> updateStatsCallback = (result) =>
                {
                    seasonMaxrankLabel.text = UIRankTools.RankToString(PlayFabSeasonCtrl.SeasonMaxRankAchieved, true);
                };
                PlayFabUserInfoCtrl.UpdateUserInfo(updateStatsCallback, false, true);
            }
            else
                seasonMaxrankLabel.text = UIRankTools.RankToString(PlayFabSeasonCtrl.SeasonMaxRankAchieved, true);
            var seasonStartDate = PlayFabSeasonCtrl.CurrentSeasonStartDate();
            var seasonEndDate = PlayFabSeasonCtrl.CurrentSeasonEndDate();
            // MinValue marks an unknown date; without both dates the period label is hidden.
            if (seasonStartDate != DateTime.MinValue && seasonEndDate != DateTime.MinValue)
            {
                seasonPeriodLabel.gameObject.SetActive(true);
                // Month names follow the game's language setting rather than the device culture.
                CultureInfo cultureInfo = new CultureInfo(SettingsCtrl.GetLocaleNameFromCurrentSettings());
                string seasonPeriodString = seasonStartDate.ToString("MMM dd", cultureInfo)
                    + " - " + seasonEndDate.ToString("MMM dd", cultureInfo);
                seasonPeriodLabel.text = seasonPeriodString;
            }
            else
                seasonPeriodLabel.gameObject.SetActive(false);
            // -1 means no season id is known, so the title is hidden.
            if (PlayFabSeasonCtrl.LastPlayerSeasonId != -1)
            {
                seasonTitleLabel.gameObject.SetActive(true);
                seasonTitleLabel.text = string.Format(Localization.Get("statistics_screen_season_title_label"), PlayFabSeasonCtrl.LastPlayerSeasonId);
            }
            else
                seasonTitleLabel.gameObject.SetActive(false);
        }

        public void OnRatingTable()
        {
            globalTable.SetActive(true);
            globalTableIndicator.color = selectedBtnColor;
            friendsTable.SetActive(false);
            friendsTableIndicator.color = deselectedBtnColor;
            // Elapsed time since the last fetch. With updateTableDelay 60 and an empty cache, the
            // threshold is 19.8 seconds; otherwise it is 60.
            float deltaCalledTime = Time.unscaledTime - _lastUpdateTableTime;
            float multiplier = (_savedLeaderboard == null && _savedTopLeaderboard == null && _savedSelfLeaderboard == null) ? 0.33f : 1f;
            if (deltaCalledTime < multiplier * updateTableDelay)
            {
                // Within the threshold the grid is redrawn from cache. While requests are still
                // pending, UpdateGlobalTable returns early and the waiting sprite stays.
                UpdateGlobalTable();
                return;
            }
            ratingTableGrid.DestroyAllChilds();
            waitingTableSprite.SetActive(true);
            // Caches are cleared before the requests go out, so no result from an older fetch can
            // be mixed with the new ones.
            _savedSelfLeaderboard = null;
            _savedLeaderboard = null;
            _savedTopLeaderboard = null;
            // A window of one around the player returns just the player's entry with its own
            // position, used as the reference for the position corrector.
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnUpdateSelfStatistic, null);
            PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", countPlayersInTable, OnUpdateAroundStatistic, null);
            PlayFabUserInfoCtrl.GetLeaderboardPosition("MMRstat", 0, countPlayersInTable, OnUpdateRankTopStatistic);
            // Stamped after the requests are sent; any failing callback resets it to MinValue so
            // the next tab press fetches again.
            _lastUpdateTableTime = Time.unscaledTime;
        }

        public void OnFriendTable()
        {
            globalTable.SetActive(false);
            globalTableIndicator.color = deselectedBtnColor;
            friendsTable.SetActive(true);
            friendsTableIndicator.color = selectedBtnColor;
            float deltaCalledTime = Time.unscaledTime - _lastUpdateFriendTableTime;
            // Same throttle and three-request scheme as the global tab, with separate caches and
            // timestamp.
            float multiplier = (_savedFriendsLeaderboard == null && _savedFriendsTopLeaderboard == null && _savedFriendsSelfLeaderboard == null) ? 0.33f : 1f;
            if (deltaCalledTime < multiplier * updateTableDelay)
            {
                UpdateFriendsTable();
                return;
            }
            friendsRatingTableGrid.DestroyAllChilds();
            waitingFriendsTableSprite.SetActive(true);
            _savedFriendsSelfLeaderboard = null;
            _savedFriendsLeaderboard = null;
            _savedFriendsTopLeaderboard = null;
            PlayFabUserInfoCtrl.GetFriendLeaderboardAroundPlayer("MMRstat", 1, OnUpdateFriendsSelfStatistic, null);
            PlayFabUserInfoCtrl.GetFriendLeaderboardAroundPlayer("MMRstat", countPlayersInTable, OnUpdateFriendsAroundStatistic, null);
            PlayFabUserInfoCtrl.GetFriendLeaderboard("MMRstat", 0, countPlayersInTable, OnUpdateFriendsRankTopStatistic);
            _lastUpdateFriendTableTime = Time.unscaledTime;
        }

        protected void OnUpdateSelfStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateSelfStatistic: " + result);
            // An empty list counts as failure because the entry at index 0 is needed. Callbacks
            // may arrive in any order, since each one stores its part and asks for a redraw.
            if (!result || leaderboard.Count <= 0)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            _savedSelfLeaderboard = leaderboard[0];
            UpdateGlobalTable();
        }

        protected void OnUpdateAroundStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateAroundStatistic: " + result);
            // Only the result flag is checked; an empty list is stored and counts as arrived.
            if (!result)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            _savedLeaderboard = leaderboard;
            UpdateGlobalTable();
        }

        protected void OnUpdateRankTopStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateRankTopStatistic: " + result);
            if (!result)
            {
                _lastUpdateTableTime = float.MinValue;
                return;
            }
            _savedTopLeaderboard = leaderboard;
            UpdateGlobalTable();
        }

        protected void OnUpdateFriendsSelfStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsSelfStatistic: " + result);
            // Same rule as the global self callback: failure or an empty list forces the next
            // press to refetch.
            if (!result || leaderboard.Count <= 0)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsSelfLeaderboard = leaderboard[0];
            UpdateFriendsTable();
        }

        protected void OnUpdateFriendsAroundStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsAroundStatistic: " + result);
            // Friends callbacks follow the global ones but reset only the friends timestamp.
            if (!result)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsLeaderboard = leaderboard;
            UpdateFriendsTable();
        }

        protected void OnUpdateFriendsRankTopStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            Debug.Log("OnUpdateFriendsRankTopStatistic: " + result);
            if (!result)
            {
                _lastUpdateFriendTableTime = float.MinValue;
                return;
            }
            _savedFriendsTopLeaderboard = leaderboard;
            UpdateFriendsTable();
        }

        protected void UpdateGlobalTable()
        {
            // Draws only when all three parts are present; the last callback to arrive performs
            // the draw.
            if (_savedLeaderboard == null || _savedTopLeaderboard == null || _savedSelfLeaderboard == null)
                return;

            waitingTableSprite.SetActive(false);
            FillLeaderBoardGrid(ratingTableGrid, _savedTopLeaderboard, _savedLeaderboard, _savedSelfLeaderboard);
        }

        protected void UpdateFriendsTable()
        {
            if (_savedFriendsLeaderboard == null || _savedFriendsTopLeaderboard == null || _savedFriendsSelfLeaderboard == null)
                return;

            waitingFriendsTableSprite.SetActive(false);
            FillLeaderBoardGrid(friendsRatingTableGrid, _savedFriendsTopLeaderboard, _savedFriendsLeaderboard, _savedFriendsSelfLeaderboard);
        }

        protected void FillLeaderBoardGrid(GameObject grid, List<PlayerLeaderboardEntry> topList, List<PlayerLeaderboardEntry> localList, PlayerLeaderboardEntry self)
        {
            // Callbacks can arrive after the panel is closed; drawing is skipped and the next
            // enable redraws from cache.
            if (!gameObject.activeInHierarchy)
                return;
            
            grid.gameObject.DestroyAllChilds();
            List<PlayerLeaderboardEntry> localArray;

            int localPlayerIndex = IndexOfLocalPlayer(localList);
            // If the player is already among the top entries, the top list is shown as is.
            // Otherwise a few top rows are followed by the player and nearby players.
            if (IndexOfLocalPlayer(topList) < 0)
            {
                localArray = new List<PlayerLeaderboardEntry>();
                for (int i = 0; i < countPlayersInTop && i < topList.Count; i++)
                    localArray.Add(topList[i]);

                localArray.Add(localList[localPlayerIndex]);
                // Expands outward from the player, alternating above and below. With 3 top rows, a
                // limit of 8 and the player at index 4, the rows are top 0–2 then local 4, 3, 5, 2
                // and 6.
                int left = localPlayerIndex - 1, right = localPlayerIndex + 1;
                for (int i = 0; i < countPlayersInTable; i++)
                {
                    // Stops when both sides are exhausted or the row limit is reached; the limit
                    // is checked again between the two sides.
                    if ((left < 0 && right >= localList.Count) || localArray.Count >= countPlayersInTable)
                        break;

                    if (left >= 0)
                        localArray.Add(localList[left]);
                    --left;
                    if (left < 0 && right >= localList.Count || localArray.Count >= countPlayersInTable)
                        break;

                    if (right < localList.Count)
                        localArray.Add(localList[right]);
                    ++right;
                }
            }
            else
                localArray = topList;
            // Difference between the player's own-lookup position and the position in the around
            // list, added only to rows taken from localList. For example, 120 and 118 give +2.
            // Contains matches by reference, so top rows get 0.
            int possitionCorrector = self.Position - localList[localPlayerIndex].Position;

            foreach (var playerStats in localArray)
            {
                var handlerGo = grid.gameObject.AddChild(rankRatingEntryPrefab);
                var entry = handlerGo.GetComponent<RankRatingEntryUIHandler>();
                entry.Load(playerStats, -1, localList.Contains(playerStats) ? possitionCorrector : 0);
            }
            // Rows were added in the expansion order above; sorting runs once every row carries
            // its position-prefixed name.
            grid.SortChilds();
        }

        /// <summary>
        /// Linear search by PlayFabId; -1 when the local player is absent.
        /// </summary>
        protected int IndexOfLocalPlayer(List<PlayerLeaderboardEntry> array)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i].PlayFabId == PlayFabCtrl.PlayFabId)
                    return i;
            }
            return -1;
        }

        public void OnPressSeasonReward()
        {
            // Shows the reward window that Awake hid.
            seasonRewardWindow.SetActive(true);
        }
    }
}
