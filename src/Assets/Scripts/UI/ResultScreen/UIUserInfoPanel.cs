/*
 * Shows a pop-up card for another player, picked by display name, from which the viewer can add
 * them as a friend, mute or unmute them, like or report them, and, as an admin, ban them.
 * InitWithPlayerName resets every field to placeholders and looks up the account by name. The
 * PlayFab id it gets back feeds FetchPlayerLevel and FetchPlayerCombinedInfo, which fill in level,
 * rank and character, and then MMR and position through a leaderboard query. EnableUI decides
 * which action buttons are visible and usable, from the game state and the friend, invite and mute
 * status. It runs when the card opens and around each pending friend or mute request. userName and
 * savedPlayFabId are the state these steps share.
 */
namespace Assets.Scripts.UI.ResultScreen
{
    using System.Collections.Generic;
    using Assets.Scripts.UI.Common;
    using Assets.Scripts.UI.Patterns;
    using SolleTia.BackEnd;
    using PlayFab;
    using PlayFab.ClientModels;
    using global::UI.UGUI;
    using UnityEngine;
    using UnityEngine.UI;

    public class UIUserInfoPanel : MonoBehaviour
    {
        [SerializeField]
        private Text nameLabel;

        [SerializeField]
        private Button addFriendButton;

        [SerializeField]
        private GameObject addFriendProgressSprite;

        [SerializeField]
        private Button mutePlayerButton;

        [SerializeField]
        private Button unmutePlayerButton;

        [SerializeField]
        private GameObject mutePlayerProgressSprite;

        [SerializeField]
        private Button likeButton;

        [SerializeField]
        private Button reportButton;

        [SerializeField]
        private Text winRatioLabel;

        [SerializeField]
        private Text positionLabel;

        /// <summary>
        /// Filled with the unique player id converted from the PlayFab id once the account lookup
        /// succeeds, and empty before that.
        /// </summary>
        [SerializeField]
        protected Text playerIdText;

        [SerializeField]
        private UIRankHandler rank;

        [SerializeField]
        private GameObject progressSprite;

        [SerializeField]
        private GameObject infoWindow;

        [SerializeField]
        private GameObject banBtn;

        [SerializeField]
        private Text banSuccesText;

        /// <summary>
        /// Shown only to admins. Its text is also the id that OnTapBan sends, so a ban depends on
        /// UpdateAdmin having filled it.
        /// </summary>
        [SerializeField]
        private Text userPlayFabIdText;

        [SerializeField]
        private Text rankLabel;

        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Text leftActionText;

        [SerializeField]
        private Text centerActionText;

        [SerializeField]
        private Text rightActionText;

        /// <summary>
        /// Colours for the action captions: green marks an enabled add-friend or left action, red
        /// an enabled report action, and disabledColor any action that cannot be used.
        /// </summary>
        [SerializeField]
        private Color disabledColor;

        [SerializeField]
        private Color enabledGreenColor;

        [SerializeField]
        private Color enabledRedColor;

        /// <summary>
        /// Set by InitWithPlayerName and used for every friend, mute, report and leaderboard-match
        /// check.
        /// </summary>
        private string userName;
        /// <summary>
        /// Stays null until the account lookup succeeds, and OnTapAddFriendButton ignores taps
        /// while it is empty.
        /// </summary>
        private string savedPlayFabId;
        private RectTransform rectTransform;

        /// <summary>
        /// Hides the mute, unmute and admin widgets until a player is shown. The null checks let
        /// the panel work when the ban widgets are not assigned.
        /// </summary>
        public void Awake()
        {
            this.mutePlayerButton.gameObject.SetActive(false);
            this.unmutePlayerButton.gameObject.SetActive(false);
            this.infoWindow.SetActive(false);
            // InitWithPlayerName calls SetAsLastSibling on this cached value, so the panel's
            // transform has to be a RectTransform.
            this.rectTransform = this.gameObject.transform as RectTransform;

            if (this.banSuccesText != null)
            {
                this.banSuccesText.gameObject.SetActive(false);
            }

            if (this.banBtn != null)
            {
                this.banBtn.SetActive(false);
            }

            if (this.userPlayFabIdText != null)
            {
                this.userPlayFabIdText.gameObject.SetActive(false);
            }
        }

        public void InitWithPlayerName(string name, string characterType)
        {
            // Moving the panel to last sibling draws it above the other UI under the same parent.
            this.rectTransform.SetAsLastSibling();
            if (GameState.activeState == GameState.State.InMenu) FriendsPanel.HideReportsChatFloatingMessage();
            this.infoWindow.SetActive(true);
            this.addFriendProgressSprite.SetActive(false);
            this.mutePlayerProgressSprite.SetActive(false);
            this.userName = name;
            // Clearing the id before the new lookup stops add-friend from inviting the previously
            // shown player while the request is pending.
            this.savedPlayFabId = null;
            this.nameLabel.text = name;
            this.playerIdText.text = string.Empty;
            this.rankLabel.text = string.Empty;
            // These placeholders stay if the fetches fail. Win ratio and position also stay "???"
            // unless the leaderboard entry matches this player.
            this.levelText.text = "???";
            this.winRatioLabel.text = "???";
            this.positionLabel.text = "???";
            this.rank.gameObject.SetActive(false);
            this.progressSprite.SetActive(true);
            if (this.banBtn != null) this.banBtn.SetActive(false);
            if (this.userPlayFabIdText != null) this.userPlayFabIdText.gameObject.SetActive(false);
            // Enabling at once lets the actions that only need the name (mute, like, report) work
            // before the account lookup returns.
            this.EnableUI(true);

            PlayFab.ClientModels.GetAccountInfoRequest getAccountInfoRequest = new PlayFab.ClientModels.GetAccountInfoRequest
            {
                TitleDisplayName = name
            };

            // Account lookup by display name gives the PlayFab id that level, stats, leaderboard
            // and friend invites need. A failure leaves savedPlayFabId empty, so add-friend
            // is ignored.
            PlayFabClientAPI.GetAccountInfo(
                getAccountInfoRequest,
                (GetAccountInfoResult getInfoResult) =>
                {
                    string uniquePlayerId = PlayFabCtrl.PlayFabIDToUniquePlayerId(getInfoResult.AccountInfo.PlayFabId);
                    this.savedPlayFabId = getInfoResult.AccountInfo.PlayFabId;
                    this.playerIdText.text = string.IsNullOrEmpty(uniquePlayerId)
                        ? string.Empty
                        : uniquePlayerId;

                    this.FetchPlayerLevel(getInfoResult.AccountInfo.PlayFabId);
                    this.FetchPlayerCombinedInfo(getInfoResult.AccountInfo.PlayFabId);
                },
                (PlayFabError error) =>
                {
                    PlayFabErrorCtrl.onError(error);
                    // On failure only the spinner is hidden, and the card keeps its placeholders.
                    this.progressSprite.SetActive(false);
                });
        }

        /// <summary>
        /// Only hides the window. The fields keep their values until the next InitWithPlayerName.
        /// </summary>
        public void OnTapBackground()
        {
            this.infoWindow.SetActive(false);
        }

        public void OnTapBan()
        {
            // Sends whatever id text the admin label holds, and hides the button until
            // AddBanResult decides whether to show it again.
            PlayFabAdminCtrl.AddBun(this.userPlayFabIdText.text, this.AddBanResult);
            this.banBtn.SetActive(false);
        }

        public void OnTapAddFriendButton()
        {
            if (string.IsNullOrEmpty(this.savedPlayFabId))
            {
                return;
            }

            // EnableUI(false) first sets every action to its disabled state. Then the add button
            // is swapped for its spinner.
            this.EnableUI(false);
            this.addFriendButton.gameObject.SetActive(false);
            this.addFriendProgressSprite.SetActive(true);
            this.centerActionText.color = this.disabledColor;

            System.Action<bool> callback = (bool result) =>
            {
                this.EnableUI(true);
                this.addFriendProgressSprite.SetActive(false);
                // Overrides what EnableUI(true) just set: after a successful invite the button
                // stays disabled so the invite cannot be sent again, and after a failure it
                // becomes usable and green again.
                this.addFriendButton.interactable = !result;
                this.centerActionText.color = !result ? this.enabledGreenColor : this.disabledColor;
            };

            // A muted player is unmuted before the invite is sent.
            if (PlayFabFriendsCtrl.IsMutedPlayer(this.userName))
            {
                PlayFabFriendsCtrl.MutePlayerWithName(this.userName, false);
            }

            PlayFabFriendsCtrl.InviteByPlayFabId(callback, this.savedPlayFabId);
        }

        /// <summary>
        /// Picks the confirmation text. A muted player gets the unmute text. Otherwise a friend
        /// gets friend-specific wording, because confirming removes the friend (see
        /// OnConfirmMuteAction) and a stranger gets the plain mute text.
        /// </summary>
        public void OnPressMuteActionButton()
        {
            string confirmationMessage;

            if (PlayFabFriendsCtrl.IsMutedPlayer(this.userName))
            {
                confirmationMessage = Localization.Get("friends_screen_unmute_action_msg");
            }
            else
            {
                confirmationMessage = PlayFabFriendsCtrl.ContainsFriendWithName(this.userName)
                    ? Localization.Get("friends_screen_mute_friend_action_msg")
                    : Localization.Get("friends_screen_mute_action_msg");
            }

            SingletonMonobehaviour<UIBattleManager>.Instance.Panels.LinkNotificationWindow.ShowWindow(
                UILinkNotificationWindow.WindowType.ConfirmAction,
                confirmationMessage,
                this.OnConfirmMuteAction);
        }

        public void OnPressReportPlayerButton()
        {
            // During a match or on the finish board the report is sent as InternalReport, and
            // anywhere else as IngameReport.
            var type = GameState.activeState == GameState.State.FinisBoard || GameState.activeState == GameState.State.InGame
                ? PlayFabFriendsCtrl.ReportType.InternalReport
                : PlayFabFriendsCtrl.ReportType.IngameReport;

            // The true flag opens the window as a report. The like button opens the same window
            // with false.
            SingletonMonobehaviour<UIBattleManager>.Instance.Panels.ReportPlayerWindow.InitReportWindow(this.userName, true, type);
        }

        public void OnPressLikePlayerButton()
        {
            SingletonMonobehaviour<UIBattleManager>.Instance.Panels.ReportPlayerWindow.InitReportWindow(this.userName, false, PlayFabFriendsCtrl.ReportType.IngameReport);
        }

        protected void FetchPlayerLevel(string playfabId)
        {
            PlayFabCtrl.GetPlayerLevelCallback getPlayerLevelCallback = (bool result, int playerLevel) =>
            {
                // The stored level is shown one higher, so a stored 4 displays as "5". A failed
                // fetch shows "1".
                this.levelText.text = result
                    ? (playerLevel + 1).ToString()
                    : "1";
            };

            PlayFabCtrl.GetPlayerLevel(playfabId, getPlayerLevelCallback);
        }

        protected void FetchPlayerCombinedInfo(string playfabId)
        {
            // One combined call returns the statistics and the user data that the rank and
            // character display need.
            var request = new PlayFab.ClientModels.GetPlayerCombinedInfoRequest()
            {
                PlayFabId = playfabId,
                InfoRequestParameters = new GetPlayerCombinedInfoRequestParams()
                {
                    GetPlayerStatistics = true,
                    GetUserReadOnlyData = true,
                    GetUserData = true
                }
            };

            PlayFabClientAPI.GetPlayerCombinedInfo(
                request,
                (GetPlayerCombinedInfoResult getInfoResult) =>
                {
                    this.progressSprite.SetActive(false);
                    this.rank.gameObject.SetActive(true);

                    // SelectedCharacter is optional, and without it the rank widget keeps its
                    // current character type.
                    if(getInfoResult.InfoResultPayload.UserData != null && getInfoResult.InfoResultPayload.UserData.ContainsKey("SelectedCharacter"))
                    {
                        rank.SetCharacterType(getInfoResult.InfoResultPayload.UserData["SelectedCharacter"].Value);
                    }

                    // Stays 0 when no "rank" statistic exists. The loop takes the first match
                    // only.
                    int fullRankValue = 0;
                    foreach (var each in getInfoResult.InfoResultPayload.PlayerStatistics)
                    {
                        if (each.StatisticName == "rank")
                        {
                            fullRankValue = each.Value;
                            break;
                        }
                    }

                    this.rank.SetRank(fullRankValue);
                    this.rankLabel.text = UIRankTools.RankFullStringRepresentation(
                        UIRankTools.RankFromFullRankValue(fullRankValue));

                    // Requests one "MMRstat" entry around this player, and OnUpdateRankStatistic
                    // fills win ratio and position from it.
                    PlayFabUserInfoCtrl.GetLeaderboardAroundPlayer("MMRstat", 1, this.OnUpdateRankStatistic, playfabId);
                },
                (PlayFabError error) =>
                {
                    this.progressSprite.SetActive(false);
                    PlayFabErrorCtrl.onError(error);
                });
            // Runs right after the request is sent without waiting for it, so the admin controls
            // appear even when the combined-info call fails.
            this.UpdateAdmin(playfabId);
        }

        protected void UpdateAdmin(string playfabId)
        {
            // Each call hides any earlier ban success message and shows the ban button and id
            // label only for admins.
            bool isAdmin = PlayFabAdminCtrl.IsAdmin;
            if(this.banSuccesText != null) this.banSuccesText.gameObject.SetActive(false);
            if (this.banBtn != null) this.banBtn.SetActive(isAdmin);
            if (this.userPlayFabIdText != null) this.userPlayFabIdText.gameObject.SetActive(isAdmin);

            if (!isAdmin)
            {
                return;
            }

            // The id label gets text only for admins, and the ban button sends that text.
            this.userPlayFabIdText.text = playfabId;
        }

        protected void AddBanResult(bool result)
        {
            // On success the button stays hidden and the fixed message is shown. On failure the
            // button comes back so the admin can retry.
            if (result)
            {
                this.banSuccesText.gameObject.SetActive(true);
                this.banSuccesText.text = "Petuch is banned!";
            }
            else
            {
                this.banBtn.SetActive(true);
            }
        }

        protected void OnUpdateRankStatistic(bool result, List<PlayerLeaderboardEntry> leaderboard)
        {
            // The entry is used only when its display name equals userName. Otherwise win ratio
            // and position keep "???".
            if (result && leaderboard.Count > 0
                && leaderboard[0].DisplayName == this.userName)
            {
                this.winRatioLabel.text = RankRatingEntryUIHandler.DeserializeMMR(leaderboard[0].StatValue);
                // Position counts from zero, so leaderboard position 0 is shown as "1".
                this.positionLabel.text = (leaderboard[0].Position + 1).ToString();
            }
        }

        /// <summary>
        /// enable=false greys out the add-friend, like, mute and report actions. enableLike is
        /// false during a match or on the finish screen unless playing with bots. The add-friend
        /// button stays locked whenever an invite exists or was sent locally, or when the card
        /// shows the viewer themself.
        /// </summary>
        private void EnableUI(bool enable)
        {
            bool enableLike = true;
            if (Core.Client.StatusManager.IsInGameState() || Core.Client.StatusManager.IsInFinishGameState())
            {
                enableLike = Core.Client.MatchmakingController.PlayWithBots;
            }

            // The names are compared without regard to case. If the own user name is null the
            // comparison is false, so the card is treated as another player.
            bool isCurrentPlayer = this.userName.ToLower() == PlayFabCtrl.UserName?.ToLower();
            this.addFriendButton.gameObject.SetActive(true);
            if (PlayFabFriendsCtrl.InviteWithName(this.userName) != null || PlayFabFriendsCtrl.InviteWasLocallySent(this.userName) || isCurrentPlayer)
            {
                this.addFriendButton.interactable = false;
                this.centerActionText.color = this.disabledColor;
            }
            else
            {
                bool isFriend = PlayFabFriendsCtrl.ContainsFriendWithName(this.userName);
                this.addFriendButton.interactable = !isFriend && enable;
                this.centerActionText.color = !isFriend && enable ? this.enabledGreenColor : this.disabledColor;
            }

            // For yourself, or when enableLike is false, every action is shown but disabled, and
            // the method returns early. Note that enableLike is true outside matches, so there
            // this branch applies only to yourself.
            if (isCurrentPlayer || !enableLike)
            {
                // In a match or on the finish board the locked left slot is the like button, and
                // elsewhere it is the mute button.
                if (GameState.activeState == GameState.State.FinisBoard || GameState.activeState == GameState.State.InGame)
                {
                    this.likeButton.gameObject.SetActive(true);
                    this.likeButton.interactable = false;
                    this.mutePlayerButton.gameObject.SetActive(false);
                }
                else
                {
                    this.mutePlayerButton.gameObject.SetActive(true);
                    this.mutePlayerButton.interactable = false;
                    this.likeButton.gameObject.SetActive(false);
                }

                // The caption follows StatusManager's game state, while the button choice above
                // follows GameState.activeState.
                this.leftActionText.text = Core.Client.StatusManager.IsInGameState() || Core.Client.StatusManager.IsInFinishGameState()
                    ? Localization.Get("user_info_like_action_label")
                    : Localization.Get("user_info_mute_action_label");
                this.leftActionText.color = this.disabledColor;
                this.unmutePlayerButton.gameObject.SetActive(false);

                this.reportButton.gameObject.SetActive(true);
                this.reportButton.interactable = false;
                this.rightActionText.color = this.disabledColor;

                return;
            }

            // In a match or on the finish board the left slot is always like, and both mute
            // buttons are hidden.
            if (GameState.activeState == GameState.State.FinisBoard || GameState.activeState == GameState.State.InGame)
            {
                this.mutePlayerButton.gameObject.SetActive(false);
                this.unmutePlayerButton.gameObject.SetActive(false);

                this.likeButton.gameObject.SetActive(true);
                this.likeButton.interactable = enable;

                this.leftActionText.text = Localization.Get("user_info_like_action_label");
            }
            else
            {
                // Outside a match exactly one of mute and unmute is visible, depending on the
                // current mute status.
                bool isMutedPlayer = PlayFabFriendsCtrl.IsMutedPlayer(this.userName);
                this.mutePlayerButton.gameObject.SetActive(!isMutedPlayer);
                this.unmutePlayerButton.gameObject.SetActive(isMutedPlayer);
                this.mutePlayerButton.interactable = enable;
                this.unmutePlayerButton.interactable = enable;
                this.likeButton.gameObject.SetActive(false);

                this.leftActionText.text = isMutedPlayer
                    ? Localization.Get("user_info_unmute_action_label")
                    : Localization.Get("user_info_mute_action_label");
            }

            // Left and right captions are coloured only by the enable flag at this point.
            this.leftActionText.color = enable ? this.enabledGreenColor : this.disabledColor;
            this.reportButton.gameObject.SetActive(true);
            this.reportButton.interactable = enable;
            this.rightActionText.color = enable ? this.enabledRedColor : this.disabledColor;
        }

        private void OnConfirmMuteAction(bool confirm)
        {
            // If the confirmation is declined, nothing changes.
            if (confirm)
            {
                // The mute direction is taken before the request is sent, so the action reverses
                // the current mute state.
                bool isMute = !PlayFabFriendsCtrl.IsMutedPlayer(userName);
                this.EnableUI(false);
                this.mutePlayerButton.gameObject.SetActive(false);
                this.unmutePlayerButton.gameObject.SetActive(false);
                this.mutePlayerProgressSprite.SetActive(true);

                // Any completion, successful or not, restores the UI. EnableUI then reads the mute
                // status again to pick the mute or unmute button.
                PlayFabCtrl.CallBackWithError success = (successResult, error, banned) =>
                {
                    this.EnableUI(true);
                    this.mutePlayerProgressSprite.SetActive(false);
                };

                // A friend is removed through RemoveFriendWithName instead of going through
                // MutePlayerWithName.
                if (PlayFabFriendsCtrl.ContainsFriendWithName(this.userName))
                {
                    PlayFabFriendsCtrl.RemoveFriendWithName(this.userName, true, success);
                }
                else
                {
                    PlayFabFriendsCtrl.MutePlayerWithName(this.userName, isMute, true, success);
                }
            }
        }
    }
}
