/*
 * Covers party invites in the match room: an invite reaching a friend's chat client, the friend's
 * lobby slot and its kick button, the friend chooser, accepting an invitation from a badge, and
 * kicking the whole group. A friend is made by signing in once, keeping that account's id, signing
 * in as a new guest, and connecting a ChatDevice under the first id. Invite traffic is checked as
 * text among what that device receives: an invite carries code "I" and a kick carries code "CI".
 */
using System.Linq;
using Assets.Scripts.MatchGameRoom;
using Network.Logins;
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
        /// <summary>
        /// Returns the new guest's id as me and the first account's id as friendId; the first
        /// account's display name is set to "Friend" before the switch, so the lobby and the
        /// chooser can show it.
        /// </summary>
        private static (string me, ChatDevice friend, string friendId) PartyOwnerWithFriendOnline()
        {
            PhotonChatCtrl.LogOut();
            TestWorld.Menu();
            var friendId = PlayFabCtrl.PlayFabId;
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Friend" }, r => { }, e => { });
            FrameLoop.Run(3);
            var me = TestWorld.NewGuest();
            // The owner's chat must be connected before invites go out.
            Assert.True(PhotonChatCtrl.IsReady());
            var friend = new ChatDevice(friendId);
            return (me, friend, friendId);
        }

        [Fact]
        public void AnInvitedFriendGetsTheInviteAndShowsInTheLobbyWhoseKickButtonCancelsIt()
        {
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            // Lobby finishes the intro and combat tutorials and picks a hero, so this player owns
            // a room that is not yet a group.
            TestWorld.Lobby();
            Assert.True(MatchRoomController.IsMasterOfRoom);
            Assert.False(MatchRoomController.IsInGroup);
            Assert.False(MatchRoomController.IsLocalPlayerReadyToMatch());

            // The lobby's slots show the owner, each slot's preview in its own camera rig, and the friend.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                MatchRoomNet.InvitePlayer(friendId, "Friend", 0, 1);
                FrameLoop.Run(2);
            }));
            // The friend's client is pumped only after the owner's frames have run, so the invite
            // has already been sent.
            friend.Client.Service();

            Assert.True(MatchRoomController.IsInGroup);
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"I\"") && m.Contains(me));

            // The friend's slot shows in the owner's lobby, with its name and a kick button.
            var slot = WindowManager.GetWindow<MatchGamePanel>().GetComponentsInChildren<MatchSlotsCharacterUIHandler>()
                .Single(h => h.PlayFabId == friendId);
            var kickButton = TestWorld.Widget<Button>(slot, "kickBtn");
            Assert.True(kickButton.gameObject.activeInHierarchy);
            Assert.Equal("Friend", TestWorld.Widget<Text>(slot, "nameLabel").text);
            kickButton.onClick.Invoke();
            FrameLoop.Run(2);
            friend.Client.Service();

            // Kicking the only invited player ends the group and removes that player.
            Assert.False(MatchRoomController.IsInGroup);
            Assert.Null(MatchRoomController.GetPlayer(friendId));
            Assert.Contains(friend.Received, m => m.Contains("\"code\":\"CI\""));
        }

        [Fact]
        public void AnOnlineFriendPickedInTheFriendChooserGetsTheInvite()
        {
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            // The friendship is written directly in the back-end store and the friend list is
            // refreshed, so the chooser lists "Friend".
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
        public void AFriendsPartyInvitationShowsABadgeWhoseAcceptJoinsTheParty()
        {
            PhotonChatCtrl.LogOut();
            TestWorld.Menu();
            var me = PlayFabCtrl.PlayFabId;
            // This account's device id is kept so the test can sign back into it after switching
            // to the owner guest.
            var myDevice = DeviceIdController.GetCurrentDeviceId();
            var ownerId = TestWorld.NewGuest();
            var ownerName = PlayFabCtrl.UserName;
            // The friendship is added in both directions so each side has the other as a friend.
            PlayFabStandIn.AddFriend(ownerId, me);
            PlayFabStandIn.AddFriend(me, ownerId);
            // The owner's game invites this player, whose phone is meanwhile signed in elsewhere.
            var myPhone = new ChatDevice(me);
            MatchRoomNet.InvitePlayer(me, "Me", 1, 1);
            FrameLoop.Run(2);
            myPhone.Client.Service();
            // Exactly one private message must have reached this player's phone; it is kept so it
            // can be sent again unchanged.
            var invitation = Assert.Single(myPhone.ReceivedPrivately);
            myPhone.Client.Disconnect();

            // This player signs in here; the owner, still online on a phone, sends the invitation again.
            var panel = TestWorld.SignOut();
            DeviceIdController.SetCurrentDeviceId(myDevice);
            panel.OnExistDeviceIdLogin();
            TestWorld.RunUntil(() => PlayFabCtrl.PlayFabId == me && PhotonChatCtrl.IsReady());
            var ownerPhone = new ChatDevice(ownerId);
            FrameLoop.Run(5);
            InviteHandler badge = null;
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                // The owner's client sends the kept invitation again directly, so this session
                // receives it while signed in here.
                ownerPhone.Client.SendPrivateMessage(me, invitation);
                FrameLoop.Run(3);
                badge = Object.FindObjectOfType<InvitationsPanel>().gridContainer.GetComponentInChildren<InviteHandler>();
            }));
            // The badge names the sender by the owner's user name.
            Assert.Equal(ownerName, badge.From);

            badge.OnAccept();
            TestWorld.RunUntil(() => MatchRoomController.IsInGroup);

            Assert.True(MatchRoomController.IsInGroup);
            Assert.False(MatchRoomController.IsMasterOfRoom);
            // The group's name comes from the owner's id through ChangeOwnerIdToGroupName.
            Assert.Equal(MatchRoom.ChangeOwnerIdToGroupName(ownerId), MatchRoomController.Room.Name);
            Assert.NotNull(MatchRoomController.GetPlayer(ownerId));
            // Uses Unity's == operator, which is true once the badge object has been destroyed;
            // Assert.Null checks the plain reference and would not see that.
            Assert.True(badge == null);
            ownerPhone.Client.Disconnect();
        }

        [Fact]
        public void KickingEveryoneFromTheGroupCancelsEveryPendingInvite()
        {
            var (me, friend, friendId) = PartyOwnerWithFriendOnline();
            MatchRoomNet.InvitePlayer(friendId, "Friend", 0, 1);
            MatchRoomNet.InvitePlayer("other-player-id", "Other", 1, 1);

            // No frames run: the expected players are cleared and the group ends at once,
            // including the invite to "other-player-id", which has no chat client.
            MatchRoomController.KickAllPlayersFromGroup();

            Assert.Empty(MatchRoomController.Room.ExpectedPlayers);
            Assert.False(MatchRoomController.IsInGroup);
        }
    }
}
