using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MatchGameRoom;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine.UI;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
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
            TestWorld.Menu();
            var friendId = PlayFabCtrl.PlayFabId;
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Friend" }, r => { }, e => { });
            FrameLoop.Run(3);
            var me = TestWorld.NewGuest();
            Assert.True(PhotonChatCtrl.IsReady());
            var friend = new FriendDevice(friendId);
            return (me, friend, friendId);
        }

        [Fact]
        public void AnInvitedFriendGetsTheInviteAndAKickCancelsIt()
        {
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
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            PlayFabStandIn.AddFriend(me, friendId);
            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(10);

            // The lobby's invite slot opens the friend chooser.
            WindowManager.GetWindow<MatchGamePanel>().GetComponent<MatchSlotsHolder>().OnInviteFriend();
            FrameLoop.Run(2);
            var friendButton = WindowManager.GetWindow<ChooseFriendPanel>().GetComponentsInChildren<Button>()
                .Single(b => b.GetComponentInChildren<Text>().text == "Friend");
            friendButton.onClick.Invoke();
            FrameLoop.Run(10);
            friend.Client.Service();

            Assert.NotNull(MatchRoomController.Room.ExpectedPlayers.SingleOrDefault(p => p.PlayFabId == friendId));
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"I\"") && m.Contains(me));
        }

        [Fact]
        public void KickingEveryoneFromTheGroupCancelsEveryPendingInvite()
        {
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            MatchRoomNet.InvitePlayer(friendId, "Friend", 0, 1);
            MatchRoomNet.InvitePlayer("other-player-id", "Other", 1, 1);

            MatchRoomController.KickAllPlayersFromGroup();

            Assert.Empty(MatchRoomController.Room.ExpectedPlayers);
            Assert.False(MatchRoomController.IsInGroup);
        }
    }
}
