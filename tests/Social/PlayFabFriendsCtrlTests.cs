using System.Reflection;
using Game.Tests.Economy;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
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

        [Fact]
        public void AddFriendFromAPlayersInfoSendsTheRequestToThatPlayer()
        {
            TestWorld.Reset();
            var buddyId = SignedIn.Player("friends-device-buddy");
            SignedIn.Player("friends-device-me");
            var go = new GameObject("UserInfoPanel");
            go.SetActive(false);
            var info = go.AddComponent<UserInfoPanel>();
            // The scene's widgets: one child object for each of the panel's public fields.
            foreach (var field in typeof(UserInfoPanel).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var child = new GameObject(field.Name);
                child.transform.SetParent(go.transform);
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(info, child);
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(info, child.AddComponent(field.FieldType));
                }
            }
            go.SetActive(true);

            // A name tapped in the chat: the add-friend tap comes before the profile's answers.
            info.InitWithPlayfabId("Buddy", buddyId, string.Empty);
            info.OnTapAddFriendButton();
            FrameLoop.Run(2);

            SignedIn.Player("friends-device-buddy");
            PlayFabFriendsCtrl.UpdateFriendList(false);
            FrameLoop.Run(2);
            Assert.Equal(1, PlayFabFriendsCtrl.IncomingInvitesCount());
        }
    }
}
