/*
 * Shows another player's profile card with name, unique id, level, rank badge, MMR text and
 * leaderboard position, plus add-friend, mute or unmute, like, report and admin ban actions.
 * InitWithPlayfabId, or InitWithPlayerName after looking the account up by display name, resets
 * the labels, lays out the actions through EnableUI and starts the level and combined-info
 * requests. The combined-info reply fills the rank and then requests one leaderboard entry, whose
 * reply may overwrite the stored name and PlayFab id. The action handlers read those shared
 * fields, so they act on whatever the latest init or reply stored.
 */
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using SolleTia.Matching;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UserInfoPanel : MonoBehaviour
    {
        /// <summary>
        /// Placeholder shown in the level, win ratio and position labels until the requests fill
        /// them in.
        /// </summary>
        private const string DefaultString = "???";

        public Text nameText;
        public Button addFriendButton;
        public GameObject addFriendProgressSprite;
        public Button mutePlayerButton;
        public Button unmutePlayerButton;
        public GameObject mutePlayerProgressSprite;
        public Button likeButton;
        public Button reportButton;

        public Text winRatioLabel;
        public Text positionLabel;
        public Text rankLabel;
        public Text playerIdLabel;
        public Text levelLabel;

        public Text leftActionLabel, centerActionLabel, rightActionLabel;

        public Color disabledColor;
        public Color enabledGreenColor, enabledRedColor;

        public GameObject rankPrefab;
        public GameObject rankHolder;
        private RankUIHandler savedRank;

        public GameObject progressSprite;
        public ReportPlayerWindow reportWindow;

        /// <summary>
        /// Instantiates the rank prefab under rankHolder on first use and caches its RankUIHandler.
        /// It stays null if the child or the component is missing, which is why every caller goes
        /// through ?. and simply skips rank updates in that case.
        /// </summary>
        private RankUIHandler Rank
        {
            get
            {
                if (savedRank == null)
                    savedRank = UIHelper.AddChild(rankHolder, rankPrefab)?.GetComponent<RankUIHandler>();
                return savedRank;
            }
        }

        public GameObject infoWindow;

        /// <summary>
        /// Optional admin controls; Awake, InitWithPlayerName and UpdateAdmin skip them when they
        /// are unassigned.
        /// </summary>
        [SerializeField]
        private GameObject banButton;
        [SerializeField]
        private Text banSuccessText;
        [SerializeField]
        private Text userPlayFabIdText;

        private string userName;
        private string characterType;
        /// <summary>
        /// Set by InitWithPlayfabId, by InitWithPlayerName's account lookup and by
        /// OnUpdateRankStatistic; the add-friend invite relies on it and is ignored while it is
        /// empty.
        /// </summary>
        private string playFabId;

        /// <summary>
        /// Starts with the mute toggles, the info window, the report window and the admin controls
        /// hidden; one of the Init methods reveals the card.
        /// </summary>
        public void Awake()
        {
            mutePlayerButton.gameObject.SetActive(false);
            unmutePlayerButton.gameObject.SetActive(false);

            infoWindow.SetActive(false);
            reportWindow.gameObject.SetActive(false);

            if (banSuccessText != null)
            {
                banSuccessText.gameObject.SetActive(false);
            }
            if (banButton != null)
            {
                banButton.SetActive(false);
            }
            if (userPlayFabIdText != null)
            {
                userPlayFabIdText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Opens the card for a known PlayFab id. userName must be set before EnableUI runs,
        /// because EnableUI lowercases it. The progress sprite stays on until the combined-info
        /// request answers.
        /// </summary>
        public void InitWithPlayfabId(string name, string playfabId, string characterTypeParm)
        {
            if (GameState.activeState == GameState.State.InMenu)
                FriendsPanel.HideReportsChatFloatingMessage();

            infoWindow.SetActive(true);
            addFriendProgressSprite.SetActive(false);
            mutePlayerProgressSprite.SetActive(false);
            characterType = characterTypeParm;

            userName = name;
            playFabId = playfabId;
            nameText.text = name;

            levelLabel.text = DefaultString;
            rankLabel.text = string.Empty;
            winRatioLabel.text = DefaultString;
            positionLabel.text = DefaultString;

            Rank?.gameObject.SetActive(false);

            progressSprite.SetActive(true);

            string uniqueId = PlayFabCtrl.PlayFabIDToUniquePlayerId(playfabId);
            // The unique id label is left blank when the conversion yields null or empty.
            playerIdLabel.text = !string.IsNullOrEmpty(uniqueId) ? uniqueId : string.Empty;

            EnableUI(true);

            FetchPlayerCombinedInfo(playfabId);
            FetchPlayerLevel(playfabId);
        }

        /// <summary>
        /// Opens the card from a display name only. playFabId is cleared, so the add-friend action
        /// does nothing until the account lookup stores an id.
        /// </summary>
        public void InitWithPlayerName(string name, string characterTypeParm)
        {
            if (GameState.activeState == GameState.State.InMenu)
                FriendsPanel.HideReportsChatFloatingMessage();

            infoWindow.SetActive(true);
            addFriendProgressSprite.SetActive(false);
            mutePlayerProgressSprite.SetActive(false);
            characterType = characterTypeParm;

            userName = name;
            playFabId = null;
            nameText.text = name;

            levelLabel.text = DefaultString;
            playerIdLabel.text = string.Empty;
            winRatioLabel.text = DefaultString;
            positionLabel.text = DefaultString;

            Rank?.gameObject.SetActive(false);

            progressSprite.SetActive(true);
            // Admin controls stay hidden until the lookup succeeds and UpdateAdmin decides whether
            // to show them.
            if (banButton != null)
            {
                banButton.SetActive(false);
            }
            if (userPlayFabIdText != null)
            {
                userPlayFabIdText.gameObject.SetActive(false);
            }

            EnableUI(true);

            var getInfoRequest = new GetAccountInfoRequest
                {
                    TitleDisplayName = name
                };

            // On success the looked-up id drives the same two requests that InitWithPlayfabId
            // makes; the combined-info callbacks then clear the progress sprite.
            System.Action<GetAccountInfoResult> onGetInfoSuccess = getInfoResult =>
            {
                playFabId = getInfoResult.AccountInfo.PlayFabId;
                string uniqueId = PlayFabCtrl.PlayFabIDToUniquePlayerId(getInfoResult.AccountInfo.PlayFabId);
                playerIdLabel.text = !string.IsNullOrEmpty(uniqueId) ? uniqueId : string.Empty;

                FetchPlayerCombinedInfo(getInfoResult.AccountInfo.PlayFabId);
                FetchPlayerLevel(getInfoResult.AccountInfo.PlayFabId);
            };

            // On failure the card stays open with its placeholders. Progress is hidden here
            // because no further request will run.
            System.Action<PlayFabError> onGetInfoError = error =>
            {
                PlayFabErrorCtrl.onError(error);
                progressSprite.SetActive(false);
            };

            PlayFabClientAPI.GetAccountInfo(getInfoRequest, onGetInfoSuccess, onGetInfoError);
        }

        /// <summary>
        /// Bans the id shown in the admin-only id label, which UpdateAdmin filled. The button stays
        /// hidden until AddBanResult reports back.
        /// </summary>
        public void OnTapBan()
        {
            PlayFabAdminCtrl.AddBun(userPlayFabIdText.text, AddBanResult);
            banButton.SetActive(false);
        }

        /// <summary>
        /// Sets visibility, interactivity and label colours for the three action slots: centre adds
        /// a friend, left likes on the FinisBoard state or mutes/unmutes elsewhere, and right
        /// reports. Passing false disables the actions while a request is pending. The own-player
        /// test ignores case, so a stored name that differs only in capitals still counts as the
        /// current player.
        /// </summary>
        private void EnableUI(bool enable)
        {
            // True when the state is FinisBoard and the current room is not a rating match room.
            bool fromRankingGame = !PhotonMatchCtrl.isRatingMatchRoom && GameState.activeState == GameState.State.FinisBoard;
            bool isCurrentPlayer = userName.ToLower() == PlayFabCtrl.UserName.ToLower();

            //We add as a friend always
            addFriendButton.gameObject.SetActive(true);
            // A pending invite, a locally sent invite or viewing oneself disables adding
            // regardless of enable. Otherwise only a non-friend with enable true gets the green,
            // clickable button.
            if (PlayFabFriendsCtrl.InviteWithName(userName) != null || PlayFabFriendsCtrl.InviteWasLocallySent(userName) || isCurrentPlayer)
            {
                addFriendButton.interactable = false;
                centerActionLabel.color = disabledColor;
            }
            else
            {
                bool isFriend = PlayFabFriendsCtrl.ContainsFriendWithName(userName);
                addFriendButton.interactable = !isFriend && enable;
                centerActionLabel.color = !isFriend && enable ? enabledGreenColor : disabledColor;
            }

            // For oneself, or for the FinisBoard case flagged above, the left and right actions
            // are shown but disabled: like on FinisBoard, mute elsewhere.
            if(isCurrentPlayer || fromRankingGame)
            {
                if (GameState.activeState == GameState.State.FinisBoard)
                {
                    likeButton.gameObject.SetActive(true);
                    likeButton.interactable = false;
                    mutePlayerButton.gameObject.SetActive(false);
                }
                else
                {
                    mutePlayerButton.gameObject.SetActive(true);
                    mutePlayerButton.interactable = false;
                    likeButton.gameObject.SetActive(false);
                }

                leftActionLabel.text = GameState.activeState == GameState.State.FinisBoard ? Localization.Get("user_info_like_action_label") : Localization.Get("user_info_mute_action_label");
                leftActionLabel.color = disabledColor;
                
                unmutePlayerButton.gameObject.SetActive(false);

                reportButton.gameObject.SetActive(true);
                reportButton.interactable = false;
                rightActionLabel.color = disabledColor;
            }
            else
            {
                if (GameState.activeState == GameState.State.FinisBoard)
                {
                    mutePlayerButton.gameObject.SetActive(false);
                    unmutePlayerButton.gameObject.SetActive(false);
                    likeButton.gameObject.SetActive(true);
                    likeButton.interactable = enable;
                    leftActionLabel.text = Localization.Get("user_info_like_action_label");
                }
                else
                {
                    // When IsMutedPlayer returns false, the mute button and mute label are shown;
                    // when it returns true, the unmute button and unmute label are shown.
                    bool isMuted = !PlayFabFriendsCtrl.IsMutedPlayer(userName);

                    mutePlayerButton.gameObject.SetActive(isMuted);
                    unmutePlayerButton.gameObject.SetActive(!isMuted);
                    mutePlayerButton.interactable = enable;
                    unmutePlayerButton.interactable = enable;

                    likeButton.gameObject.SetActive(false);

                    leftActionLabel.text = isMuted ? Localization.Get("user_info_mute_action_label") : Localization.Get("user_info_unmute_action_label");
                }
                leftActionLabel.color = enable ? enabledGreenColor : disabledColor;

                reportButton.gameObject.SetActive(true);
                reportButton.interactable = enable;
                rightActionLabel.color = enable ? enabledRedColor : disabledColor;
            }
        }

        /// <summary>
        /// Displays the level one above the stored value, e.g. playerLevel 4 shows "5". A failed
        /// lookup shows "1".
        /// </summary>
        protected void FetchPlayerLevel(string playfabId)
        {
            PlayFabCtrl.GetPlayerLevelCallback getPlayerLevelCallback = (result, playerLevel) =>
            {
                levelLabel.text = result ? (playerLevel + 1).ToString() : "1";
            };

            PlayFabCtrl.GetPlayerLevel(playfabId, getPlayerLevelCallback);
        }

        /// <summary>
        /// Requests statistics and both user data sets for the player, then fills the rank badge
        /// and rank label. UpdateAdmin runs straight after the request is sent, without waiting for
        /// the reply.
        /// </summary>
        protected void FetchPlayerCombinedInfo(string playfabId)
        {
            var infoRequest = new GetPlayerCombinedInfoRequest
                {
                    PlayFabId = playfabId,
                    InfoRequestParameters = new GetPlayerCombinedInfoRequestParams
                    {
                        GetPlayerStatistics = true,
                        GetUserReadOnlyData = true,
                        GetUserData = true
                    }
                };

            System.Action<GetPlayerCombinedInfoResult> onGetInfoSuccess = getInfoResult =>
            {
                progressSprite.SetActive(false);

                Rank?.gameObject.SetActive(true);

                // The badge character is the SelectedCharacter entry if present. Otherwise it is a
                // random pick among keys containing both "Character-" and "-equip", with "-equip"
                // removed, e.g. "Character-A-equip" gives "Character-A". With no match,
                // SetCharacterType is not called.
                if (getInfoResult.InfoResultPayload.UserData != null && getInfoResult.InfoResultPayload.UserData.ContainsKey("SelectedCharacter")) {
                    Rank?.SetCharacterType(getInfoResult.InfoResultPayload.UserData["SelectedCharacter"].Value);
                } else {
                    List<string> userValidCharacters = new List<string>();

                    if (getInfoResult.InfoResultPayload.UserData != null) {
                        foreach (var data in getInfoResult.InfoResultPayload.UserData) {
                            if (data.Key.Contains("Character-") && data.Key.Contains("-equip")) {
                                userValidCharacters.Add(data.Key.Replace("-equip", string.Empty));
                            }
                        }
                    }

                    if (userValidCharacters.Count > 0) {
                        Rank?.SetCharacterType(userValidCharacters[Random.Range(0, userValidCharacters.Count)]);
                    }
                }

                // Only the first statistic named "rank" is used; without one, the rank stays 0.
                int rank = 0;

                for (int i = 0; i < getInfoResult.InfoResultPayload.PlayerStatistics.Count; i++)
                {
                    var stat = getInfoResult.InfoResultPayload.PlayerStatistics[i];

                    if (stat.StatisticName == "rank")
                    {
                        rank = stat.Value;
                        break;
                    }
                }

                rankLabel.text = UIRankTools.RankFullStringRepresentation(UIRankTools.RankFromFullRankValue(rank));
                Rank?.SetRank(rank);

                // Asks for a single leaderboard entry around this player for MMRstat;
                // OnUpdateRankStatistic handles the reply.
                PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, OnUpdateRankStatistic, playfabId);
            };

            System.Action<PlayFabError> onGetInfoError = (error) =>
            {
                progressSprite.SetActive(false);

                PlayFabErrorCtrl.onError(error);
            };

            PlayFabClientAPI.GetPlayerCombinedInfo(infoRequest, onGetInfoSuccess, onGetInfoError);

            UpdateAdmin(playfabId);
        }

        /// <summary>
        /// Shows the ban button and id label only when the local user is an admin. Only in that
        /// case is the id written into the label that OnTapBan reads.
        /// </summary>
        protected void UpdateAdmin(string playfabId)
        {
            var admin = PlayFabAdminCtrl.IsAdmin;
            if (banSuccessText != null)
            {
                banSuccessText.gameObject.SetActive(false);
            }

            if (banButton != null)
            {
                banButton.SetActive(admin);
            }

            if (userPlayFabIdText != null)
            {
                userPlayFabIdText.gameObject.SetActive(admin);
            }

            if (!admin)
                return;

            userPlayFabIdText.text = playfabId;
        }

        /// <summary>
        /// On success shows the fixed success text. On failure re-shows the ban button that
        /// OnTapBan hid, so the ban can be tried again.
        /// </summary>
        protected void AddBanResult(bool result)
        {
            if (result)
            {
                banSuccessText.gameObject.SetActive(true);
                banSuccessText.text = "Petuch is banned!";
            }
            else
            {
                banButton.SetActive(true);
            }
        }

        /// <summary>
        /// Takes the first entry and overwrites the stored name and id with it, and shows
        /// DeserializeMMR of its value. A failure or an empty list leaves the placeholders.
        /// Position is zero-based, so position 0 displays "1".
        /// </summary>
        protected void OnUpdateRankStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            if (result && leaderboard.Count > 0)
            {
                PlayerLeaderboardEntry playerResult = leaderboard[0];

                userName = playerResult.DisplayName;
                playFabId = playerResult.PlayFabId;

                nameText.text = playerResult.DisplayName;
                winRatioLabel.text = RankRatingEntryUIHandler.DeserializeMMR(playerResult.StatValue);

                positionLabel.text = (playerResult.Position+1).ToString();
            }
        }

        public void OnTapBackground()
        {
            infoWindow.SetActive(false);
        }
        
        /// <summary>
        /// Sends a friend invite by PlayFab id; nothing happens until an id is known. The button is
        /// hidden and progress is shown while the request runs.
        /// </summary>
        public void OnTapAddFriendButton()
        {
            if (string.IsNullOrEmpty(playFabId))
            {
                return;
            }

            EnableUI(false);

            addFriendButton.gameObject.SetActive(false);

            addFriendProgressSprite.SetActive(true);

            // EnableUI(true) re-shows the button, and then the result overrides it. After a
            // successful invite it stays disabled and grey; after a failure it is clickable and
            // green.
            System.Action<bool> onResult = result =>
            {
                EnableUI(true);

                addFriendProgressSprite.SetActive(false);

                addFriendButton.interactable = !result;
                centerActionLabel.color = !result ? enabledGreenColor : disabledColor;
            };

            // A muted player is unmuted before the invite is sent.
            if (PlayFabFriendsCtrl.IsMutedPlayer(userName))
            {
                PlayFabFriendsCtrl.MutePlayerWithName(userName, false, false);
            }

            PlayFabFriendsCtrl.InviteByPlayFabId(onResult, playFabId);
        }

        /// <summary>
        /// Chooses the confirmation text: unmute if the player is muted, a friend-specific mute
        /// text if they are a friend, else the plain mute text. The action runs only after
        /// confirmation.
        /// </summary>
        public void OnPressMuteActionButton()
        {
            string actionLabel = string.Empty;
            if (PlayFabFriendsCtrl.IsMutedPlayer(userName))
            {
                actionLabel = Localization.Get("friends_screen_unmute_action_msg");
            }
            else if (PlayFabFriendsCtrl.ContainsFriendWithName(userName))
            {
                actionLabel = Localization.Get("friends_screen_mute_friend_action_msg");
            }
            else
            {
                actionLabel = Localization.Get("friends_screen_mute_action_msg");
            }

            NotificationViewManager.ShowActionWindow(actionLabel,OnConfirmMuteAction);
        }

        /// <summary>
        /// On confirmation, hides both toggles, shows progress and runs the request. EnableUI(true)
        /// then rebuilds the buttons from the updated state, whatever the result.
        /// </summary>
        private void OnConfirmMuteAction(bool confirm)
        {
            if (confirm)
            {
                bool mute = !PlayFabFriendsCtrl.IsMutedPlayer(userName);

                EnableUI(false);

                mutePlayerButton.gameObject.SetActive(false);
                unmutePlayerButton.gameObject.SetActive(false);

                mutePlayerProgressSprite.SetActive(true);
                var resultCallback = new PlayFabCtrl.CallBackWithError(
                    (result, message, ignoreProcessError) =>
                    {
                        EnableUI(true);
                        mutePlayerProgressSprite.SetActive(false);
                    });

                // For a friend, RemoveFriendWithName is called instead of MutePlayerWithName,
                // matching the friend-specific confirmation text.
                if (PlayFabFriendsCtrl.ContainsFriendWithName(userName))
                {
                    PlayFabFriendsCtrl.RemoveFriendWithName(userName, true, resultCallback);
                }
                else
                {
                    PlayFabFriendsCtrl.MutePlayerWithName(userName, mute, true, resultCallback);
                }
            }
        }

        /// <summary>
        /// Reports use the ResultsReport type on the FinisBoard state and IngameReport elsewhere.
        /// The second InitReportWindow argument is true here.
        /// </summary>
        public void OnPressReportPlayerButton()
        {
            var reportType = GameState.activeState == GameState.State.FinisBoard ? PlayFabFriendsCtrl.ReportType.ResultsReport : PlayFabFriendsCtrl.ReportType.IngameReport;
            reportWindow.gameObject.SetActive(true);
            reportWindow.InitReportWindow(userName, true, reportType);
        }

        /// <summary>
        /// Likes open the same report window with the second argument false and always with the
        /// IngameReport type.
        /// </summary>
        public void OnPressLikePlayerButton()
        {
            reportWindow.gameObject.SetActive(true);
            reportWindow.InitReportWindow(userName, false, PlayFabFriendsCtrl.ReportType.IngameReport);
        }
    }
}
