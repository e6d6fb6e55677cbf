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
            TestWorld.Menu();
            var buddyId = PlayFabCtrl.PlayFabId;
            PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = "Buddy" }, r => { }, e => { });
            FrameLoop.Run(3);
            var myId = TestWorld.NewGuest();
            PlayFabStandIn.AddFriend(myId, buddyId);

            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(3);

            Assert.True(PlayFabFriendsCtrl.ContainsFriend(buddyId));
            Assert.True(PlayFabFriendsCtrl.ContainsFriendWithName("buddy"));
            Assert.Equal(buddyId, PlayFabFriendsCtrl.UserNameToPlayfabId("Buddy"));
        }
    }
}
