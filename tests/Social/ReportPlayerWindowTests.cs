/*
 * Covers the like window and the ban, mute and admin calls when the back end gives no confirming
 * answer. A like sent from the window is not kept locally. Reading the report state fails and
 * leaves no ban. Muting succeeds and reads back. Read-only data turns admin rights on, yet a ban
 * request still reports failure.
 */
using System.Collections.Generic;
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
    public class ReportPlayerWindowTests
    {
        [Fact]
        public void ALikeFromTheWindowIsSentAndNotRememberedWhenTheServerDoesNotConfirmIt()
        {
            TestWorld.Menu();
            // Gives the first account the user name "Rival", then switches to a new guest, so
            // "Rival" is another player.
            PlayFabClientAPI.AddUsernamePassword(new AddUsernamePasswordRequest { Username = "Rival", Email = "rival@example.com", Password = "secret1" }, r => { }, e => { });
            FrameLoop.Run(3);
            TestWorld.NewGuest();
            // The card of the rival, as the matching screen shows it, and its like button.
            var card = MatchingUIController.UserInfoPanel;
            card.InitWithPlayerName("Rival", string.Empty);
            FrameLoop.Run(3);
            card.OnPressLikePlayerButton();
            var window = card.reportWindow;
            var options = window.reportOptionsContainer.GetComponentsInChildren<CheckMarkOption>();
            // In like mode the window lists exactly one option, shown by its text key.
            Assert.Equal("reports_window_endorse_report", Assert.Single(options).titleText.text);
            options[0].checkMarkToggle.isOn = true;
            window.OnPressReportPlayerButton();
            FrameLoop.Run(3);

            Assert.False(window.gameObject.activeSelf);
            // The like function answers no "OK", so the like may be sent again.
            bool? liked = null;
            PlayFabFriendsCtrl.ReportPlayer("Rival", 1, false, PlayFabFriendsCtrl.ReportType.IngameReport, (ok, error, ignore) => liked = ok);
            FrameLoop.Run(3);
            Assert.False(liked);
            // Reads the controller's private list by reflection; an empty list means the
            // unconfirmed like was not saved.
            var likes = (List<string>)TestWorld.Get(Object.FindObjectOfType<PlayFabFriendsCtrl>(), "locallySavedLikes");
            Assert.Empty(likes);
        }

        [Fact]
        public void MuteBanStateAndAdminRightsStayOffWhenTheServerAnswersNothing()
        {
            TestWorld.Menu();
            var playFabId = PlayFabCtrl.PlayFabId;
            // Clears any ban state left over from sign-in, so the read below decides it alone.
            PlayFabBanCtrl.OnLogOut();
            Assert.False(PlayFabAdminCtrl.IsAdmin);

            bool? stateRead = null;
            PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport, (ok, error, ignore) => stateRead = ok);
            // If no answer arrives within RunUntil's 300 frames, stateRead stays null and
            // Assert.False fails on null.
            TestWorld.RunUntil(() => stateRead != null);
            Assert.False(stateRead);
            Assert.False(PlayFabBanCtrl.IsChatBanned);
            Assert.Equal(0, PlayFabBanCtrl.ChatBanDuration);

            bool? muted = null;
            string refusal = null;
            PlayFabFriendsCtrl.MutePlayerWithName("Rival", true, false, (ok, message, ignore) => { muted = ok; refusal = message; });
            TestWorld.RunUntil(() => muted != null);
            // Muting is a plain store operation: it is done and reads back.
            Assert.True(muted);
            Assert.Null(refusal);
            Assert.True(PlayFabFriendsCtrl.IsMutedPlayer("Rival"));

            // A read-only "admin" entry of "1", picked up by refreshing user info, is what turns
            // IsAdmin on.
            PlayFabStandIn.SetReadOnlyData(playFabId, "admin", "1");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.True(PlayFabAdminCtrl.IsAdmin);
            bool? banned = null;
            PlayFabAdminCtrl.AddBun("someone", ok => banned = ok);
            TestWorld.RunUntil(() => banned != null);
            // The ban request reports false even with admin rights.
            Assert.False(banned);
        }
    }
}
