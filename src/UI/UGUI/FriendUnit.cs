/*
 * Displays one row of the friends list, a name label whose color, icons and buttons depend on
 * whether the row is an invitation, a friend or a muted player. SetFriendInfo, called directly or
 * through SetFriendUnitData, fills the row and, for friends, reads the live status from
 * PhotonChatCtrl. The add and remove handlers then send the matching PlayFabFriendsCtrl request by
 * user name. A shared state field guards those handlers and ToggleDeleteMode: once a request is
 * sent the row switches to InProgress, hides its controls and shows a waiting animation, and
 * further presses and toggles are ignored.
 */
using SolleTia.BackEnd;

namespace UI.UGUI
{
    using JetBrains.Annotations;
    using UnityEngine;
    using UnityEngine.UI;
    using Color = UnityEngine.Color;
    using GameObject = UnityEngine.GameObject;

    public class FriendUnit : MonoBehaviour
    {
        /// <summary>
        /// Name label colors: online and battle are chosen by SetFriendState from the friend
        /// status, offline is its fallback, and invite and muted are set by SetFriendInfo for those
        /// row types.
        /// </summary>
        [SerializeField]
        private Color onlineColor;

        [SerializeField]
        private Color offlineColor;

        [SerializeField]
        private Color battleColor;

        [SerializeField]
        private Color inviteColor;

        [SerializeField]
        private Color mutedColor;

        [SerializeField]
        private Text nameLabel;

        /// <summary>
        /// Row widgets shown or hidden by type and state; SetInProgressState hides all of them
        /// except waitingAnimationObject.
        /// </summary>
        [SerializeField]
        private GameObject battleIcon;

        [SerializeField]
        private GameObject messageIcon;

        [SerializeField]
        private GameObject addToFriendBtn;

        [SerializeField]
        private GameObject deleteBtn;

        [SerializeField]
        private GameObject waitingAnimationObject;

        /// <summary>
        /// Reads and writes the label directly, separate from the userName field that the button
        /// handlers send with their requests.
        /// </summary>
        public string FriendName
        {
            get { return this.nameLabel.text; }
            set { this.nameLabel.text = value; }
        }

        public Color FriendTextColor
        {
            get { return this.nameLabel.color; }
            set { this.nameLabel.color = value; }
        }

        /// <summary>
        /// Holds Default, DeleteMode or InProgress; no method in this class moves the row out of
        /// InProgress once it is set.
        /// </summary>
        private FriendUnitState state;
        private string playFabId;
        private string userName;
        private PlayFabFriendsCtrl.FriendListEntryType friendUnitType;

        public PlayFabFriendsCtrl.FriendListEntryType FriendUnitType
        {
            get { return friendUnitType; }
        }

        public string PlayFabId
        {
            get { return playFabId; }
        }

        public string UserName
        {
            get { return userName; }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Every row starts in Default with icons, buttons and the spinner hidden, so
            // SetFriendInfo only has to turn on what its entry type needs.
            this.state = FriendUnitState.Default;

            this.battleIcon.SetActive(false);
            this.messageIcon.SetActive(false);

            this.addToFriendBtn.SetActive(false);
            this.deleteBtn.SetActive(false);

            this.waitingAnimationObject.SetActive(false);
        }

        public void SetFriendUnitData(FriendsPanel.FriendUnitData data)
        {
            SetFriendInfo(data.playfabId, data.name, data.type);
        }

        /// <summary>
        /// Last status code from PhotonChatCtrl.GetFriendStatus; it stays 0 until SetFriendState
        /// runs for a Friend row and keeps its previous value when the row is refilled as another
        /// type.
        /// </summary>
        private int _lastState = 0;

        public void SetFriendInfo(string playfabId, string newUserName, PlayFabFriendsCtrl.FriendListEntryType type, bool notMyFriend = false)
        {
            playFabId = playfabId;
            userName = newUserName;
            friendUnitType = type;
            nameLabel.text = userName;

            switch (friendUnitType)
            {
                case PlayFabFriendsCtrl.FriendListEntryType.Invitation:
                    this.addToFriendBtn.SetActive(true);
                    // An invitation shows the delete button only while there are no unread
                    // messages from that sender, so a pending invite with an unread message shows
                    // just the add button.
                    this.deleteBtn.SetActive(!PhotonChatCtrl.unreadedMessagesFrom.ContainsKey(playFabId));

                    this.nameLabel.color = this.inviteColor;

                    break;
                case PlayFabFriendsCtrl.FriendListEntryType.Friend:
                    SetFriendState();

                    break;
                case PlayFabFriendsCtrl.FriendListEntryType.MutePlayer:
                    this.nameLabel.color = this.mutedColor;
                    this.deleteBtn.SetActive(true);
                    break;
            }

            // The unread icon follows PhotonChatCtrl.unreadedMessagesFrom for invitation and
            // friend rows; muted rows never show it.
            if (friendUnitType != PlayFabFriendsCtrl.FriendListEntryType.MutePlayer)
                messageIcon.SetActive(PhotonChatCtrl.unreadedMessagesFrom.ContainsKey(playFabId));
            else
                messageIcon.SetActive(false);
            
            // Renames the GameObject to the user name, with a leading "_" when the last friend
            // status is nonzero, e.g. status 2 turns userName into "_" + userName, while status 0
            // leaves it unchanged.
            this.name = (_lastState != 0 ? "_" : "") + userName;
        }

        /// <summary>
        /// Ignored while a request is pending; otherwise the row locks itself before the request is
        /// sent, and only an invitation row sends one, accepting the invite by user name.
        /// </summary>
        public void OnAddButtonPressed()
        {
            if (this.state != FriendUnitState.InProgress)
            {
                this.SetInProgressState();

                switch (friendUnitType)
                {
                    case PlayFabFriendsCtrl.FriendListEntryType.Invitation:
                        PlayFabFriendsCtrl.AcceptInvite(userName);
                        break;

                    case PlayFabFriendsCtrl.FriendListEntryType.Friend:
                    case PlayFabFriendsCtrl.FriendListEntryType.MutePlayer:
                        break;
                }
            }
        }

        public FriendUnitState GetState()
        {
            return this.state;
        }

        /// <summary>
        /// Removal also goes by user name: it cancels an invitation, removes a friend, or calls
        /// MutePlayerWithName with false and true for a muted row.
        /// </summary>
        public void OnRemoveButtonPressed()
        {
            if (this.state != FriendUnitState.InProgress)
            {
                this.SetInProgressState();

                switch (friendUnitType)
                {
                    case PlayFabFriendsCtrl.FriendListEntryType.Invitation:
                        PlayFabFriendsCtrl.CancelInvite(userName);
                        break;

                    case PlayFabFriendsCtrl.FriendListEntryType.Friend:
                        PlayFabFriendsCtrl.RemoveFriendWithName(userName);
                        break;
                    case PlayFabFriendsCtrl.FriendListEntryType.MutePlayer:
                        PlayFabFriendsCtrl.MutePlayerWithName(userName, false, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by both button handlers so a second press cannot send a duplicate request while
        /// the first is pending.
        /// </summary>
        private void SetInProgressState()
        {
            this.state = FriendUnitState.InProgress;

            this.battleIcon.SetActive(false);
            this.messageIcon.SetActive(false);

            this.addToFriendBtn.SetActive(false);
            this.deleteBtn.SetActive(false);

            this.waitingAnimationObject.SetActive(true);
        }

        /// <summary>
        /// Flips between Default and DeleteMode; only Friend rows change visibly, swapping the
        /// unread icon for the delete button, while invitation and muted rows flip state with no
        /// widget change.
        /// </summary>
        public void ToggleDeleteMode()
        {
            if (this.state != FriendUnitState.InProgress)
            {
                this.state = (this.state == FriendUnitState.DeleteMode ? FriendUnitState.Default : FriendUnitState.DeleteMode);

                switch (friendUnitType)
                {
                    case PlayFabFriendsCtrl.FriendListEntryType.Invitation:
                        break;

                    case PlayFabFriendsCtrl.FriendListEntryType.Friend:
                        var showMessageIcon = state != FriendUnitState.DeleteMode && PhotonChatCtrl.unreadedMessagesFrom.ContainsKey(playFabId);
                        messageIcon.SetActive(showMessageIcon);
                        this.deleteBtn.SetActive(this.state == FriendUnitState.DeleteMode);
                        break;

                    case PlayFabFriendsCtrl.FriendListEntryType.MutePlayer:
                        break;
                }
            }
        }

        /// <summary>
        /// Default is 0, so the enum's default value matches the state Awake sets.
        /// </summary>
        public enum FriendUnitState
        {
            Default = 0, DeleteMode, InProgress
        }

        /// <summary>
        /// Colors a Friend row by its status code: 2 selects onlineColor, 6 selects battleColor and
        /// shows battleIcon, and any other value selects offlineColor. The battle icon is hidden
        /// first so a row whose status changes away from 6 drops it.
        /// </summary>
        protected void SetFriendState()
        {
            battleIcon.SetActive(false);
            if (friendUnitType == PlayFabFriendsCtrl.FriendListEntryType.Friend)
            {
                _lastState = PhotonChatCtrl.GetFriendStatus(playFabId);
                switch (_lastState)
                {
                    case 2:
                        this.nameLabel.color = this.onlineColor;
                        break;
                    case 6:
                        this.nameLabel.color = this.battleColor;
                        this.battleIcon.SetActive(true);
                        break;
                    default:
                        this.nameLabel.color = this.offlineColor;
                        break;
                }
            }
        }
    }
}
