using Game.Tests.Economy;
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
            TestWorld.Reset();
            var buddyId = SignedIn.Player("friends-device-buddy");
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Buddy" }, r => { }, e => { });
            var myId = SignedIn.Player("friends-device-me");
            PlayFabStandIn.AddFriend(myId, buddyId);

            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(10);

            Assert.True(PlayFabFriendsCtrl.ContainsFriend(buddyId));
            Assert.True(PlayFabFriendsCtrl.ContainsFriendWithName("buddy"));
            Assert.Equal(buddyId, PlayFabFriendsCtrl.UserNameToPlayfabId("Buddy"));
        }
    }
}
