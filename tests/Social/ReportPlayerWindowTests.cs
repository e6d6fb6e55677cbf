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
        private static ReportPlayerWindow Window()
        {
            var prefab = new GameObject("CheckMarkOption");
            prefab.SetActive(false);
            var option = prefab.AddComponent<CheckMarkOption>();
            option.checkMarkToggle = TestWorld.Child<Toggle>(prefab, "Toggle");
            option.titleText = TestWorld.Child<Text>(prefab, "Title");
            prefab.SetActive(true);
            var go = new GameObject("ReportPlayerWindow");
            var window = go.AddComponent<ReportPlayerWindow>();
            window.titleLabel = TestWorld.Child<Text>(go, "Title");
            window.sendButton = TestWorld.Child<Button>(go, "Send");
            window.progressSpriteObject = new GameObject("Progress");
            window.reportOptionsContainer = new GameObject("Options");
            window.checkmarkOptionPrefab = prefab;
            return window;
        }

        [Fact]
        public void ALikeFromTheWindowIsSentAndNotRememberedWhenTheServerDoesNotConfirmIt()
        {
            TestWorld.Reset();
            SignedIn.Player("report-device-rival");
            PlayFabClientAPI.AddUsernamePassword(new AddUsernamePasswordRequest { Username = "Rival", Email = "rival@example.com", Password = "secret1" }, r => { }, e => { });
            SignedIn.Player("report-device-me");
            new GameObject("PlayFabFriendsCtrl").AddComponent<PlayFabFriendsCtrl>();
            var window = Window();

            window.InitReportWindow("Rival", false, PlayFabFriendsCtrl.ReportType.IngameReport);
            var options = window.reportOptionsContainer.GetComponentsInChildren<CheckMarkOption>();
            Assert.Equal("reports_window_endorse_report", Assert.Single(options).titleText.text);
            options[0].checkMarkToggle.isOn = true;
            window.OnPressReportPlayerButton();

            Assert.False(window.gameObject.activeSelf);
            // The like function answers no "OK", so the like may be sent again.
            bool? liked = null;
            PlayFabFriendsCtrl.ReportPlayer("Rival", 1, false, PlayFabFriendsCtrl.ReportType.IngameReport, (ok, error, ignore) => liked = ok);
            FrameLoop.Run(10);
            Assert.False(liked);
            var likes = (List<string>)TestWorld.Get(Object.FindObjectOfType<PlayFabFriendsCtrl>(), "locallySavedLikes");
            Assert.Empty(likes);
        }

        [Fact]
        public void MuteBanStateAndAdminRightsStayOffWhenTheServerAnswersNothing()
        {
            TestWorld.Reset();
            var playFabId = SignedIn.Player("report-device-admin");
            PlayFabBanCtrl.OnLogOut();
            Assert.False(PlayFabAdminCtrl.IsAdmin);

            bool? stateRead = null;
            PlayFabBanCtrl.GetPlayerReportState(PlayFabFriendsCtrl.ReportType.ChatReport, (ok, error, ignore) => stateRead = ok);
            FrameLoop.Run(10);
            Assert.False(stateRead);
            Assert.False(PlayFabBanCtrl.IsChatBanned);
            Assert.Equal(0, PlayFabBanCtrl.ChatBanDuration);

            bool? muted = null;
            string refusal = null;
            PlayFabFriendsCtrl.MutePlayerWithName("Rival", true, false, (ok, message, ignore) => { muted = ok; refusal = message; });
            FrameLoop.Run(10);
            // Muting is a plain store operation: it is done and reads back.
            Assert.True(muted);
            Assert.Null(refusal);
            Assert.True(PlayFabFriendsCtrl.IsMutedPlayer("Rival"));

            PlayFabStandIn.SetReadOnlyData(playFabId, "admin", "1");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.True(PlayFabAdminCtrl.IsAdmin);
            bool? banned = null;
            PlayFabAdminCtrl.AddBun("someone", ok => banned = ok);
            FrameLoop.Run(10);
            Assert.False(banned);
        }
    }
}
