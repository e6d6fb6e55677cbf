/*
 * Handles the result-screen buttons that act on another player: add friend, report and like. Awake
 * wires the listeners, and Initialize stores the player model and re-enables the buttons. Every
 * handler does nothing when the model's PlayFab id equals the local player's. Report and like open
 * a shared window and pass whether one was already sent; their callbacks record a success that is
 * never cleared. The mute path asks for confirmation and then either removes a friend or toggles
 * the mute.
 */
using System;
using Shared.Models;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIActionButtons : MonoBehaviour
    {
        private static UIActionButtons instance;

        [SerializeField] private Button addFriendButton;
        [SerializeField] private GameObject addFriendProgressSprite;
        [SerializeField] private Button mutePlayerButton;
        [SerializeField] private Button unmutePlayerButton;
        [SerializeField] private GameObject mutePlayerProgressSprite;

        [SerializeField] private Button likeButton;
        [SerializeField] private Button reportButton;

        private InGameUserModel inGameUserModel;

        private bool reportSended;
        private bool likeSended;
        
        public UIActionButtons()
        {
        }

        private void Awake()
        {
            addFriendButton.onClick.AddListener(OnTapAddFriendButton);
            reportButton.onClick.AddListener(OnPressReportPlayerButton);
            likeButton.onClick.AddListener(OnPressLikePlayerButton);
        }

        public void Initialize(InGameUserModel userModel )
        {
            inGameUserModel = userModel;

            addFriendProgressSprite.SetActive(false);

            likeButton.interactable = reportButton.interactable = addFriendButton.interactable = true;
        }

        private void OnTapAddFriendButton()
        {
            // With a null model, ?. yields null, so this compares null with the local id; the null
            // model is then caught by the check below.
            if (inGameUserModel?.PlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
            {
                return;
            }

            // Null models, bots, and a model with the local user's unique id only get a
            // notification.
            if (inGameUserModel == null ||
                inGameUserModel.IsBotByDefault ||
                Core.Client.Game.Data.Users.currentUserUniqueId == inGameUserModel.UniqueId)
            {
                ShowCannotAddToFriendsNotification();
                return;
            }

            // The button is swapped for a spinner until the backend answers; the callback restores
            // it whatever the result.
            addFriendButton.gameObject.SetActive(false);
            addFriendProgressSprite.SetActive(true);

            Action<bool> innerCallback = result =>
            {
                addFriendProgressSprite.SetActive(false);
                addFriendButton.gameObject.SetActive(true);
            };

            // A muted player is unmuted before being invited.
            if (SolleTia.BackEnd.PlayFabFriendsCtrl.IsMutedPlayer(inGameUserModel.UserName) == true)
            {
                SolleTia.BackEnd.PlayFabFriendsCtrl.MutePlayerWithName(inGameUserModel.UserName, false);
            }

            SolleTia.BackEnd.PlayFabFriendsCtrl.InviteByPlayFabId(innerCallback, inGameUserModel.PlayFabId);
        }

        private void OnPressReportPlayerButton()
        {
            if (inGameUserModel?.PlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
            {
                return;
            }

            Assets.Scripts.UI.Common.UIBattleManager.Instance.Panels.ReportPlayerWindow.InitReportWindow(
                inGameUserModel,
                true,
                SolleTia.BackEnd.PlayFabFriendsCtrl.ReportType.IngameReport,
                reportSended,
                CloseReportPanelCallback
            );
        }

        private void OnPressLikePlayerButton()
        {
            if (inGameUserModel?.PlayFabId == SolleTia.BackEnd.PlayFabCtrl.PlayFabId)
            {
                return;
            }

            Assets.Scripts.UI.Common.UIBattleManager.Instance.Panels.ReportPlayerWindow.InitReportWindow(
                inGameUserModel,
                false,
                SolleTia.BackEnd.PlayFabFriendsCtrl.ReportType.IngameReport,
                likeSended,
                CloseLikePanelCallback
            );
        }

        /// <summary>
        /// Once a like succeeds the flag stays true; later closes without a result do not reset it.
        /// </summary>
        private void CloseLikePanelCallback(bool panelClosedWithResult)
        {
            if (likeSended == true)
            {
                return;
            }

            likeSended = panelClosedWithResult;
        }

        /// <summary>
        /// Same sticky rule as for likes, applied to reports.
        /// </summary>
        private void CloseReportPanelCallback(bool panelCloseWithResult)
        {
            if (reportSended == true)
            {
                return;
            }

            reportSended = panelCloseWithResult;
        }

        /// <summary>
        /// The action is the opposite of the current mute state, but for a friend the call removes
        /// the friend instead. Both mute buttons are hidden, and the callback only hides the
        /// spinner.
        /// </summary>
        private void OnConfirmMuteAction(bool confirm)
        {
            if (confirm == true)
            {
                bool mute = !SolleTia.BackEnd.PlayFabFriendsCtrl.IsMutedPlayer(inGameUserModel.UserName);

                mutePlayerButton.gameObject.SetActive(false);
                unmutePlayerButton.gameObject.SetActive(false);
                mutePlayerProgressSprite.SetActive(true);

                SolleTia.BackEnd.PlayFabCtrl.CallBackWithError innerCallback = (result, playFabId, outOfCredits) =>
                {
                    mutePlayerProgressSprite.SetActive(false);
                };

                if (SolleTia.BackEnd.PlayFabFriendsCtrl.ContainsFriendWithName(inGameUserModel.UserName))
                {
                    SolleTia.BackEnd.PlayFabFriendsCtrl.RemoveFriendWithName(inGameUserModel.UserName, true, innerCallback);
                }
                else
                {
                    SolleTia.BackEnd.PlayFabFriendsCtrl.MutePlayerWithName(inGameUserModel.UserName, mute, true, innerCallback);
                }

            }
        }

        private void ShowCannotAddToFriendsNotification()
        {
            var text = "friends_screen_can_not_add_player_to_friend_list";
            Assets.Scripts.UI.Common.UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow(
                UILinkNotificationWindow.WindowType.Notification,
                Localization.Get(text),
                null
            );
        }

        /// <summary>
        /// The prompt text follows the current mute and friend state, and the confirmation goes to
        /// OnConfirmMuteAction.
        /// </summary>
        private void OnPressMuteActionButton()
        {
            string text;

            if (SolleTia.BackEnd.PlayFabFriendsCtrl.IsMutedPlayer(inGameUserModel.UserName))
            {
                text = Localization.Get("friends_screen_unmute_action_msg");
            }
            else
            {
                text = SolleTia.BackEnd.PlayFabFriendsCtrl.ContainsFriendWithName(inGameUserModel.UserName) ? 
                        Localization.Get("friends_screen_mute_friend_action_msg") : 
                        Localization.Get("friends_screen_mute_action_msg");
            }

            Assets.Scripts.UI.Common.UIBattleManager.Instance.Panels.LinkNotificationWindow.ShowWindow(
                UILinkNotificationWindow.WindowType.ConfirmAction,
                text,
                OnConfirmMuteAction
            );
        }
    }
}
