/*
 * Exercises back-end flows after the program's start has run: a friend request passed between two
 * players, rejoining a saved party group on a second start, and opening a chest, which the back
 * end answers as not done. Each test resets TestWorld, drives the program with frame loops, and
 * waits for callbacks by polling a nullable flag until it is set. SignIn switches the current
 * player by logging out and signing in with a device id, so one test can act as two players in
 * turn. Values such as PlayFabCtrl.PlayFabId then belong to whichever player signed in last.
 */
using System.Collections.Generic;
using Core;
using Assets.Scripts.MatchGameRoom;
using Network.Logins;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Account
{
    /// <summary>
    /// The back end as the program's controllers reach it after the start signs in: store operations
    /// of the cloud script, and functions that need the game server's rules.
    /// </summary>
    public class BackEndTests
    {
        /// <summary>
        /// Logging out first means the login does not run on top of the current session. The
        /// nullable flag separates "no answer yet" from a refusal: RunUntil waits for any answer,
        /// and the assertion then fails on a refused login.
        /// </summary>
        private static void SignIn(string deviceId)
        {
            PlayFabLoginCtrl.LogOut();
            bool? signedIn = null;
            PlayFabLoginCtrl.LoginWithDeviceId(deviceId, (ok, error, ignore) => signedIn = ok);
            TestWorld.RunUntil(() => signedIn != null);
            Assert.True(signedIn);
        }

        [Fact]
        public void AFriendRequestIsRecordedListedAndAccepted()
        {
            TestWorld.Reset();
            global::Start.Program.Run(60);
            // Both values are captured before switching players, because PlayFabId changes with
            // each sign-in and the device id is needed later to sign back in as this player.
            var me = PlayFabCtrl.PlayFabId;
            var myDevice = DeviceIdController.GetCurrentDeviceId();

            // Another player, on another device, asks to be friends.
            SignIn("friends-device-rival");
            // The display name set here is what InviteWithName looks up later.
            PlayFabUserNameCtrl.ChangeDisplayName("Rival");
            FrameLoop.Run(10);
            var rival = PlayFabCtrl.PlayFabId;
            bool? sent = null;
            // The rival sends the invite to the first player, so it shows up as incoming on that
            // player's list.
            PlayFabFriendsCtrl.InviteByPlayFabId(ok => sent = ok, me);
            TestWorld.RunUntil(() => sent != null);
            Assert.True(sent);

            SignIn(myDevice);
            bool? listed = null;
            // The list is refreshed before InviteWithName reads it; the expected entry is the pair
            // of the rival's id and display name.
            PlayFabFriendsCtrl.UpdateFriendList(false, ok => listed = ok);
            TestWorld.RunUntil(() => listed != null);
            Assert.Equal(new List<string> { rival, "Rival" }, PlayFabFriendsCtrl.InviteWithName("Rival"));
            Assert.False(PlayFabFriendsCtrl.ContainsFriend(rival));

            // The invite is accepted by display name. Afterwards the rival counts as a friend and
            // no incoming invite is left.
            PlayFabFriendsCtrl.AcceptInvite("Rival");
            FrameLoop.Run(10);
            Assert.True(PlayFabFriendsCtrl.ContainsFriend(rival));
            Assert.Equal(0, PlayFabFriendsCtrl.IncomingInvitesCount());
        }

        [Fact]
        public void ASecondStartRejoinsTheSavedPartyGroupOnceItsRoomIsMade()
        {
            TestWorld.Reset();
            global::Start.Program.Run(60);
            // The group name comes from the first player's id; the second start is expected to
            // rejoin it.
            var group = MatchRoom.ChangeOwnerIdToGroupName(PlayFabCtrl.PlayFabId);

            // The group lookup answers after the frame in which PhotonNet makes the room.
            FrameLoop.Reset();
            // Only FrameLoop and PlayFabStandIn are reset, not TestWorld; the second run must
            // still end in a room carrying the group name from the first run.
            PlayFabStandIn.Reset();
            global::Start.Program.Run(60);

            Assert.Equal(group, MatchRoomController.Room.Name);
        }

        [Fact]
        public void OpeningAChestNeedsTheServersRulesAndIsAnsweredAsNotDone()
        {
            TestWorld.Reset();
            var errors = new List<string>();
            // Only error and exception messages are kept, so the test can check afterwards that
            // none mentions "parse".
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                {
                    errors.Add(text);
                }
            };
            // The handler is removed in the finally block, so a failing step does not leave it
            // attached for later tests.
            Application.logMessageReceived += onLog;
            var answers = new List<bool>();
            string chest;
            try
            {
                // The start's time-chest poll (updateChests, not done) is read without a throw.
                global::Start.Program.Run(60);
                RedeemCouponResult redeemed = null;
                // The error handler ignores failures, so a failed redemption leaves redeemed null
                // and reading GrantedItems below throws.
                PlayFabRedeemCtrl.RedeemCoupon("WELCOME", PlayFabCatalogsCtrl.CATALOG_CHESTS, result => redeemed = result, error => { });
                // The catalog and inventory are refreshed before frames run, so the controllers
                // know the granted chest.
                PlayFabCatalogsCtrl.UpdateCatalog(PlayFabCatalogsCtrl.CATALOG_CHESTS);
                PlayFabInventoryCtrl.UpdateInventory();
                FrameLoop.Run(5);
                chest = redeemed.GrantedItems[0].ItemInstanceId;

                // The player's chests are read from the inventory: the new one is not being opened.
                PlayFabChestsCtrl.UpdateChestContainersInfo();
                FrameLoop.Run(5);
                Assert.True(PlayFabChestsCtrl.ContainerInfoWithId(chest).IsClosed());

                // Only the ok flag is kept from each answer, so the assertion below checks both
                // the count and the value.
                PlayFabChestsCtrl.OpenChest(chest, (ok, items, category, info) => answers.Add(ok));
                FrameLoop.Run(5);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }

            // Exactly one answer arrives, and it is false.
            Assert.Equal(new[] { false }, answers);
            Assert.DoesNotContain(errors, e => e.Contains("parse"));
            // The inventory is read again after the refused open, and the chest must still be in
            // it.
            PlayFabInventoryCtrl.UpdateInventory();
            FrameLoop.Run(5);
            Assert.Contains(PlayFabInventoryCtrl.InventorySnapshot, item => item.ItemInstanceId == chest);
        }
    }
}
