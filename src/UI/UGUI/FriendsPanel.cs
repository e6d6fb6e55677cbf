/*
 * Hosts the friends list and the public, private and room chat tab switcher. Awake subscribes to
 * chat, logout, friends-controller and section-header events, and OnDestroy removes the same
 * handlers. Friend data is copied from PlayFabFriendsCtrl's muted, invite and friend lists into
 * three FriendUnitData lists by UpdateDataSource, which ShowFriends hands to the three section
 * headers before stacking them as invites, friends, muted. Friend changes, text messages and
 * successful friend-list updates all rerun that rebuild, and choosing a non-muted unit opens its
 * private chat.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Shared.UnityHelpers;
using UI.UGUI.HUD;

namespace UI.UGUI
{
    using System.Collections.Generic;
    using UI.UGUI;
    using UnityEngine;
    using UnityEngine.UI;

    public class FriendsPanel : MonoBehaviour
    {
        [SerializeField]
        protected Text privateChatName;

        [SerializeField]
        protected GameObject publicChatPanel;

        [SerializeField]
        protected GameObject roomChatPanel;

        /// <summary>
        /// Each tab's image and text; ColorizeWidgets gives the active tab colorActive and the
        /// other two colorDeactive.
        /// </summary>
        [SerializeField]
        protected ComponentsToColoring coloringComponentsGlobal;
        [SerializeField]
        protected ComponentsToColoring coloringComponentsPrivate;
        [SerializeField]
        protected ComponentsToColoring coloringComponentsRoom;

        [SerializeField]
        protected Color colorActive;
        [SerializeField]
        protected Color colorDeactive;

        /// <summary>
        /// Each header receives one list in ShowFriends and is placed below the previous header.
        /// </summary>
        public FriendPanelSectionHeader mutedSectionHeader;
        public FriendPanelSectionHeader invitesSectionHeader;
        public FriendPanelSectionHeader friendsSectionHeader;

        public PrivateChatPanel privateChatPanel;

        public Text PrivateChatName
        {
            get
            {
                return privateChatName;
            }
        }

        /// <summary>
        /// Emptied and refilled by UpdateDataSource on every refresh; the same list objects are
        /// passed to the section headers each time.
        /// </summary>
        private List<FriendUnitData> mutedList = new List<FriendUnitData>();
        private List<FriendUnitData> invitesList = new List<FriendUnitData>();
        private List<FriendUnitData> friendsList = new List<FriendUnitData>();

        public ConfirmInputWindow inviteConfirmWindow;
        /// <summary>
        /// The most recent instance that ran Awake; it lets the static
        /// OnFriendsListUpdateNotification reach UpdateUICallback.
        /// </summary>
        private static FriendsPanel This;

        [UsedImplicitly]
        private void Awake()
        {
            // Each subscription here has a matching removal in OnDestroy, so the static events do
            // not keep calling a destroyed panel.
            PhotonChatCtrl.onFriendsChange += OnFriendsChange;
            PhotonChatCtrl.onNewPrivateMessage += OnNewMessage;
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            This = this;

            // The invite window reports its result and the typed name to OnConfirmInvite.
            this.inviteConfirmWindow.ConfigureInputWindow(OnConfirmInvite);

            PlayFabFriendsCtrl.updateCallback += UpdateUICallback;

            FriendPanelSectionHeader.onChooseDelegate += OnChoose;
            FriendPanelSectionHeader.onClickSectionDelegate += OnClickSection;

            // An empty name shows the localized default private chat label until a friend is
            // chosen.
            SetPrivateChatName(string.Empty);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            PhotonChatCtrl.onFriendsChange -= OnFriendsChange;
            PhotonChatCtrl.onNewPrivateMessage -= OnNewMessage;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            PlayFabFriendsCtrl.updateCallback -= UpdateUICallback;

            FriendPanelSectionHeader.onChooseDelegate -= OnChoose;
            FriendPanelSectionHeader.onClickSectionDelegate -= OnClickSection;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            UpdateDataSource();
            ShowFriends();
        }

        /// <summary>
        /// Each tab handler shows one of the three chat panels and hides the others; the panel null
        /// checks allow unassigned panels, but ColorizeWidgets still reads all three color groups.
        /// </summary>
        public void OnPublicChat()
        {
            if (privateChatPanel != null)
                privateChatPanel.gameObject.SetActive(false);
            if (roomChatPanel != null)
                roomChatPanel.SetActive(false);
            if (publicChatPanel != null)
                publicChatPanel.SetActive(true);
            ColorizeWidgets(coloringComponentsGlobal, colorActive);
            ColorizeWidgets(coloringComponentsPrivate, colorDeactive);
            ColorizeWidgets(coloringComponentsRoom, colorDeactive);
        }

        public void OnPrivateChat()
        {
            if (privateChatPanel != null)
                privateChatPanel.gameObject.SetActive(true);
            if (roomChatPanel != null)
                roomChatPanel.SetActive(false);
            if (publicChatPanel != null)
                publicChatPanel.SetActive(false);
            ColorizeWidgets(coloringComponentsGlobal, colorDeactive);
            ColorizeWidgets(coloringComponentsPrivate, colorActive);
            ColorizeWidgets(coloringComponentsRoom, colorDeactive);
        }

        public void OnRoomChat()
        {
            if (privateChatPanel != null)
                privateChatPanel.gameObject.SetActive(false);
            if (roomChatPanel != null)
                roomChatPanel.SetActive(true);
            if (publicChatPanel != null)
                publicChatPanel.SetActive(false);
            ColorizeWidgets(coloringComponentsGlobal, colorDeactive);
            ColorizeWidgets(coloringComponentsPrivate, colorDeactive);
            ColorizeWidgets(coloringComponentsRoom, colorActive);
        }

        private void ColorizeWidgets(ComponentsToColoring components, Color color)
        {
            components.Image.color = color;
            components.Text.color = color;
        }

        /// <summary>
        /// Logging out clears the private chat and restores its default label.
        /// </summary>
        private void OnLogOut()
        {
            privateChatPanel.Reset();
            SetPrivateChatName(string.Empty);
        }

        public void SetPrivateChatName(string newName)
        {
            // A null or empty name falls back to the localized chat_screen_private_label text.
            privateChatName.text = string.IsNullOrEmpty(newName) ? Localization.Get("chat_screen_private_label", true) : newName;
        }

        /// <summary>
        /// When set, OnCancel closes the panel through MatchingUIController instead of deactivating
        /// this GameObject.
        /// </summary>
        public bool CallFromFrontend;
        public void OnCancel()
        {
            if (CallFromFrontend)
                MatchingUIController.ShowFriendsChatPanel(false);
            else
                gameObject.SetActive(false);
        }

        /// <summary>
        /// A muted name is unmuted before the friend request is sent; a declined dialog sends
        /// nothing.
        /// </summary>
        private void OnConfirmInvite(bool confirmed, string inviteName)
        {
            if (confirmed)
            {
                if (PlayFabFriendsCtrl.IsMutedPlayer(inviteName))
                    PlayFabFriendsCtrl.MutePlayerWithName(inviteName, false);
                PlayFabFriendsCtrl.SendFriendRequest(inviteName);
            }
        }

        public void OnAddButtonPressed()
        {
            inviteConfirmWindow.Show();
        }

        /// <summary>
        /// Toggles delete mode on all three sections together so they stay in the same mode.
        /// </summary>
        public void OnRemoveButtonPressed()
        {
            invitesSectionHeader.ToggleDeleteMode();
            friendsSectionHeader.ToggleDeleteMode();
            mutedSectionHeader.ToggleDeleteMode();
        }

        /// <summary>
        /// Headers are repositioned in invites, friends, muted order because each one is placed
        /// relative to the header before it.
        /// </summary>
        private void ShowFriends()
        {
            invitesSectionHeader.InitializeWithData(invitesList);
            friendsSectionHeader.InitializeWithData(friendsList);
            mutedSectionHeader.InitializeWithData(mutedList);

            invitesSectionHeader.RepositionWithPreviousSection(null);
            friendsSectionHeader.RepositionWithPreviousSection(invitesSectionHeader);
            mutedSectionHeader.RepositionWithPreviousSection(friendsSectionHeader);
        }

        /// <summary>
        /// Restacks the sections in the same order as ShowFriends without reloading any data.
        /// </summary>
        public void OnClickSection() 
        {
            invitesSectionHeader.RepositionWithPreviousSection(null);
            friendsSectionHeader.RepositionWithPreviousSection(invitesSectionHeader);
            mutedSectionHeader.RepositionWithPreviousSection(friendsSectionHeader);
        }

        /// <summary>
        /// Rebuilds the three lists from scratch; muted entries get an empty PlayFab id, and each
        /// invite array supplies the name at index 1 and the id at index 0.
        /// </summary>
        private void UpdateDataSource()
        {
            mutedList.Clear();
            invitesList.Clear();
            friendsList.Clear();

            foreach (var mutedPlayerName in PlayFabFriendsCtrl.mutedList)
                mutedList.Add(new FriendUnitData(mutedPlayerName, string.Empty, PlayFabFriendsCtrl.FriendListEntryType.MutePlayer));

            foreach (var invite in PlayFabFriendsCtrl.invitesList)
                invitesList.Add(new FriendUnitData(invite[1], invite[0], PlayFabFriendsCtrl.FriendListEntryType.Invitation));

            foreach (var friendInfo in PlayFabFriendsCtrl.friendList)
                friendsList.Add(new FriendUnitData(friendInfo.GetFriendName(), friendInfo.FriendPlayFabId, PlayFabFriendsCtrl.FriendListEntryType.Friend));
        }

        /// <summary>
        /// Does nothing while the panel is inactive; Show reloads the data on the next open.
        /// </summary>
        public void OnFriendsChange()
        {
            if (!gameObject.activeInHierarchy)
                return;

            UpdateDataSource();
            ShowFriends();
        }

        /// <summary>
        /// Null and muted units are ignored; otherwise the private chat is bound to that unit's id
        /// and name and its tab is selected.
        /// </summary>
        private void OnChoose(FriendUnit friendUnit)
        {
            if (friendUnit != null && friendUnit.FriendUnitType != PlayFabFriendsCtrl.FriendListEntryType.MutePlayer)
            {
                privateChatPanel.SetFriend(friendUnit.PlayFabId, friendUnit.UserName);
                SetPrivateChatName(friendUnit.UserName);
                OnPrivateChat();
            }
        }

        private void OnNewMessage(PhotonChatCtrl.Message msg, string chanel = "")
        {
            // Only text and personalized messages change unread markers, so only those trigger a
            // rebuild.
            if (msg.type == PhotonChatCtrl.Message.Type.Text || msg.type == PhotonChatCtrl.Message.Type.PersonalizedMessage)
            {
                OnFriendsChange();
            }
        }

        /// <summary>
        /// Friend updates reload the friend list and pass UpdateUICallback only in a menu state, so
        /// the list is redrawn there and silently updated elsewhere. Report messages in a menu
        /// state request both the chat and in-game report states.
        /// </summary>
        public static void OnFriendsListUpdateNotification(PhotonChatCtrl.Message msg, string chanel = "")
        {

            if (msg.type == PhotonChatCtrl.Message.Type.FriendUpdate)
            {
                if (GameState.AnyMenuState())
                    PlayFabFriendsCtrl.UpdateFriendList(false, This.UpdateUICallback);
                else
                    PlayFabFriendsCtrl.UpdateFriendList(false, null);
            }
            else if (msg.type == PhotonChatCtrl.Message.Type.ReportMessage
                     && GameState.AnyMenuState())
            {
                PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport);
                PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.IngameReport);
            }
            
        }

        /// <summary>
        /// Only a successful update redraws the sections and refreshes the overlay's unread count.
        /// </summary>
        private void UpdateUICallback(bool result)
        {
            if (result) {
                UpdateDataSource();
                ShowFriends();
                FriendsOverlayPanel.UpdateUnreadCount();
            }
                
        }

        public static void HideReportsChatFloatingMessage()
        {
        }

        /// <summary>
        /// Plain row record of display name, PlayFab id and entry type, read by
        /// FriendUnit.SetFriendUnitData.
        /// </summary>
        public class FriendUnitData
        {
            public string name;
            public string playfabId;
            public PlayFabFriendsCtrl.FriendListEntryType type;

            public FriendUnitData(string name, string playfabId, PlayFabFriendsCtrl.FriendListEntryType type)
            {
                this.name = name;
                this.playfabId = playfabId;
                this.type = type;
            }

            /// <summary>
            /// Builds the record from a PlayFab FriendInfo, taking the name from GetFriendName and
            /// the id from FriendPlayFabId.
            /// </summary>
            public FriendUnitData(PlayFab.ClientModels.FriendInfo friendInfo, PlayFabFriendsCtrl.FriendListEntryType newType)
            {
                this.name = friendInfo.GetFriendName();
                this.playfabId = friendInfo.FriendPlayFabId;
                this.type = newType;
            }
        }
    }
}
