using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MatchGameRoom;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using Game.Tests.Economy;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Social
{
    public class MatchRoomTests
    {
        /// <summary>The invited friend's own chat client, on another device.</summary>
        private class FriendDevice : IChatClientListener
        {
            public readonly ChatClient Client;
            public readonly List<string> Received = new List<string>();

            public FriendDevice(string playFabId)
            {
                Client = new ChatClient(this);
                Client.Connect(ChatSettings.Instance.AppId, "1.0", new AuthenticationValues(playFabId));
                Client.Service();
            }

            public void OnPrivateMessage(string sender, object message, string channelName)
            {
                Received.Add(string.Join("|", ((object[])message).Select(part => part?.ToString())));
            }

            public void DebugReturn(DebugLevel level, string message) { }
            public void OnDisconnected() { }
            public void OnConnected() { }
            public void OnChatStateChange(ChatState state) { }
            public void OnGetMessages(string channelName, string[] senders, object[] messages) { }
            public void OnSubscribed(string[] channels, bool[] results) { }
            public void OnUnsubscribed(string[] channels) { }
            public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
        }

        private static (string me, FriendDevice friend, string friendId) PartyOwnerWithFriendOnline()
        {
            PhotonChatCtrl.LogOut();
            var friendId = SignedIn.Player("party-device-friend");
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Friend" }, r => { }, e => { });
            var me = SignedIn.Player("party-device-owner");
            ChatSettings.Instance.AppId = "chat-app";
            PlayFabCtrl.GetPhotonToken(ok => { });
            new GameObject("Chat").AddComponent<PhotonChatCtrl>();
            FrameLoop.Run(1);
            PhotonChatCtrl.Connect();
            FrameLoop.Run(3);
            Assert.True(PhotonChatCtrl.IsReady());
            var friend = new FriendDevice(friendId);
            new GameObject("MatchRoomNet").AddComponent<MatchRoomNet>();
            MatchRoomController.CreateRoom(MatchRoom.ChangeOwnerIdToGroupName(me), 4, false, me);
            return (me, friend, friendId);
        }

        [Fact]
        public void AnInvitedFriendGetsTheInviteAndAKickCancelsIt()
        {
            TestWorld.Reset();
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            Assert.True(MatchRoomController.IsMasterOfRoom);
            Assert.False(MatchRoomController.IsInGroup);
            Assert.False(MatchRoomController.IsLocalPlayerReadyToMatch());

            MatchRoomNet.InvitePlayer(friendId, "Friend", 0, 1);
            FrameLoop.Run(2);
            friend.Client.Service();

            Assert.True(MatchRoomController.IsInGroup);
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"I\"") && m.Contains(me));

            MatchRoomController.KickPlayer(friendId);
            FrameLoop.Run(2);
            friend.Client.Service();

            Assert.False(MatchRoomController.IsInGroup);
            Assert.Null(MatchRoomController.GetPlayer(friendId));
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"CI\""));
        }

        [Fact]
        public void AnOnlineFriendPickedInTheFriendChooserGetsTheInvite()
        {
            TestWorld.Reset();
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            PlayFabStandIn.AddFriend(me, friendId);
            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(2);
            var network = new GameObject("NetworkManager");
            network.AddComponent<Core.CustomNetworkManager>();
            network.AddComponent<Core.UnityNetworkControllerClient>();
            var chooser = new GameObject("ChooseFriendPanel");
            chooser.SetActive(false);
            var panel = chooser.AddComponent<ChooseFriendPanel>();
            var prefab = new GameObject("FriendButton");
            prefab.AddComponent<Button>();
            TestWorld.Child<Text>(prefab, "Label");
            TestWorld.Set(panel, "friendButtonPrefab", prefab);
            var grid = new GameObject("Grid");
            grid.transform.SetParent(chooser.transform);
            TestWorld.Set(panel, "grid", grid);
            var windows = new GameObject("WindowManager");
            windows.SetActive(false);
            TestWorld.Set(windows.AddComponent<WindowManager>(), "managedPanels",
                new List<PanelTypeEntry> { new PanelTypeEntry { type = PanelType.ChooseFriendPanel, panelGameObject = chooser } });
            windows.SetActive(true);

            var holder = new GameObject("MatchSlotsHolder");
            holder.SetActive(false);
            var slots = holder.AddComponent<MatchSlotsHolder>();
            TestWorld.Set(slots, "matchSlotsPrefab", new GameObject("MatchSlots"));
            holder.SetActive(true);

            slots.OnInviteFriend();
            var friendButton = panel.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "Friend");
            friendButton.onClick.Invoke();
            FrameLoop.Run(2);
            friend.Client.Service();

            Assert.NotNull(MatchRoomController.Room.ExpectedPlayers.SingleOrDefault(p => p.PlayFabId == friendId));
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"I\"") && m.Contains(me));
        }

        [Fact]
        public void KickingEveryoneFromTheGroupCancelsEveryPendingInvite()
        {
            TestWorld.Reset();
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            MatchRoomNet.InvitePlayer(friendId, "Friend", 0, 1);
            MatchRoomNet.InvitePlayer("other-player-id", "Other", 1, 1);

            MatchRoomController.KickAllPlayersFromGroup();

            Assert.Empty(MatchRoomController.Room.ExpectedPlayers);
            Assert.False(MatchRoomController.IsInGroup);
        }
    }
}
