/*
 * Lists the player's friends so one can be picked to spectate, rebuilding the list when the panel
 * is enabled or the chat controller reports a friends change. Awake subscribes to the static
 * friends event and OnDestroy unsubscribes, so a destroyed panel is not called. While the match
 * controller is reconnecting to a room, break, cancel and choose do nothing. The break button and
 * the "-NONE-" label show whether a friend is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using Core;
using SolleTia.Matching;
using SolleTia.BackEnd;
using FriendListEntryType = SolleTia.BackEnd.PlayFabFriendsCtrl.FriendListEntryType;
using PlayFab.ClientModels;
using Shared.UnityHelpers;
using Core.Helpers;

namespace UI.UGUI {
    public class SpectatorPanel : MonoBehaviour {

        public GameObject friendsListGrid;
        public GameObject friendElementPrefab;
        public Text currentSpectating;
        public GameObject breakBtn;

    #region MonoBehaviour
        void Awake() {
            PhotonChatCtrl.onFriendsChange += OnFriendsChange;
        }

        void OnDestroy() {
            PhotonChatCtrl.onFriendsChange -= OnFriendsChange;
        }

        void OnEnable() {
            ShowFriends();
            // Runs after the list is built, so each enable starts with nothing chosen unless a
            // reconnect is under way.
            OnBreak();
        }
        
    #endregion

        public void OnBreak() {
            if(PhotonMatchCtrl.state == PhotonMatchCtrl.State.ReconnectToRoom) return;

            currentSpectating.text = "-NONE-";
            breakBtn.SetActive(false);
        }

        public void OnCancel() {
            if(PhotonMatchCtrl.state == PhotonMatchCtrl.State.ReconnectToRoom) return;

            OnBreak();
            WindowManager.PopCurrentPanel();
        }

        public void OnFriendsChange() {
            // Inactive panels skip the rebuild, since OnEnable rebuilds anyway.
            if(!gameObject.activeInHierarchy) return;
            ShowFriends();
        }

        void ShowFriends() {
            UIExtensions.DestroyAllChilds(friendsListGrid);

            foreach(FriendInfo friend in PlayFabFriendsCtrl.friendList) {
                GameObject unit = UIHelper.AddChild(friendsListGrid, friendElementPrefab);
                (unit.GetComponent<FriendUnit>() as FriendUnit).SetFriendInfo(friend.FriendPlayFabId, PlayfabExtensions.GetFriendName(friend), FriendListEntryType.Friend);

                // OnChoose receives the clicked entry's GameObject.
                UIExtensions.AddListener(unit, OnChoose);
            }

            UIExtensions.SortChilds(friendsListGrid);
        }

        void OnChoose(GameObject button) {
            if(PhotonMatchCtrl.state == PhotonMatchCtrl.State.ReconnectToRoom) return;

            FriendUnit uiUnit = button.GetComponent<FriendUnit>();
            if(uiUnit == null) {
                UnityEngine.Debug.LogError("Not find FriendUnit on button \"" + button.name + "\"");
                return;
            }

            Core.Debug.LogError("REMOVED CODE");

            breakBtn.SetActive(true);
        }
    }
}
