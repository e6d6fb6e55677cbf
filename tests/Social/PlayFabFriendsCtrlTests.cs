using UI.UGUI;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class PlayFabFriendsCtrlTests
    {
        [Fact]
        public void AnAcceptedFriendShowsInTheFriendListByName()
        {
            TestWorld.Menu();
            // Read before NewGuest switches accounts, so this is the menu account's id.
            var buddyId = PlayFabCtrl.PlayFabId;
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Buddy" }, r => { }, e => { });
            // Frames run so the rename's answer lands before the account changes.
            FrameLoop.Run(3);
            var myId = TestWorld.NewGuest();
            PlayFabStandIn.AddFriend(myId, buddyId);

            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(3);

            Assert.True(PlayFabFriendsCtrl.ContainsFriend(buddyId));
            // Found by "buddy" in lower case although the name was set as "Buddy".
            Assert.True(PlayFabFriendsCtrl.ContainsFriendWithName("buddy"));
            Assert.Equal(buddyId, PlayFabFriendsCtrl.UserNameToPlayfabId("Buddy"));
        }

        [Fact]
        public void AddFriendFromAPlayersInfoSendsTheRequestToThatPlayer()
        {
            TestWorld.Menu();
            var buddyId = PlayFabCtrl.PlayFabId;
            // Kept so this account can be signed into again at the end.
            var buddyDevice = Network.Logins.DeviceIdController.GetCurrentDeviceId();
            TestWorld.NewGuest();

            // A name tapped in the chat: the player's card, and its add-friend button tapped before the profile's answers.
            var info = MatchingUIController.UserInfoPanel;
            info.InitWithPlayfabId("Buddy", buddyId, string.Empty);
            info.OnTapAddFriendButton();
            FrameLoop.Run(10);
            // Then a name from the result screen, whose account is not found: add friend, tapped
            // before and after the lookup fails, invites no one, not the player seen before.
            info.InitWithPlayerName("Nobody", string.Empty);
            info.OnTapAddFriendButton();
            FrameLoop.Run(10);
            info.OnTapAddFriendButton();
            FrameLoop.Run(10);
            var sent = (System.Collections.Generic.List<string>)TestWorld.Get(Object.FindObjectOfType<PlayFabFriendsCtrl>(), "locallySavedSentInvites");
            // The one saved invite comes from the first tap, with the id lower-cased.
            Assert.Equal(new[] { buddyId.ToLower() }, sent);

            var panel = TestWorld.SignOut();
            Network.Logins.DeviceIdController.SetCurrentDeviceId(buddyDevice);
            panel.OnExistDeviceIdLogin();
            // Signing in with the kept device id returns to the first account; RunUntil waits for
            // its id.
            TestWorld.RunUntil(() => PlayFabCtrl.PlayFabId == buddyId);
            bool? listed = null;
            PlayFabFriendsCtrl.UpdateFriendList(false, ok => listed = ok);
            TestWorld.RunUntil(() => listed != null);
            // The guest's invite arrives as that account's single incoming invite.
            Assert.Equal(1, PlayFabFriendsCtrl.IncomingInvitesCount());
        }
    }
}
