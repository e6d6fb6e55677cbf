using System.Collections.Generic;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class QuestsPanelTests
    {
        /// <summary>
        /// q_wins is at level 0 with wins progress 5 against that level's goal of 5, so it is
        /// complete; its reward would be 150 MO.
        /// </summary>
        private const string QuestsInfo =
            "{\"quests\":[{\"id\":\"q_wins\",\"translationTitle\":\"quest_wins_title\",\"translationDesc\":\"quest_wins_desc\"," +
            "\"levels\":[{\"progressStatus\":{\"wins\":{\"value\":5}},\"reward\":[{\"type\":\"currency\",\"currency\":\"MO\",\"value\":150}]}]," +
            "\"level\":0,\"progress\":{\"wins\":5}}],\"lastGivenTime\":0,\"maxQuestsCount\":3,\"delayBetweenQuests\":8," +
            "\"replaceCost\":[0,10],\"lastChange\":0,\"changeCount\":0}";

        /// <summary>
        /// The quests panel, opened from the lobby, shows the server's finished quest with its
        /// Claim button; the Claim sends the claim, and the server, which does not confirm it, pays
        /// nothing and keeps the quest.
        /// </summary>
        [Fact]
        public void TheQuestsPanelShowsTheServersQuestAndAClaimTheServerDoesNotConfirmPaysNothing()
        {
            TestWorld.Reset();
            PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5}";
            TestWorld.SignIn();
            TestWorld.Lobby();
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "userQuestsInfo", QuestsInfo);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            // Confirms the refreshed quest data reached the controller before the panel opens.
            Assert.Equal("q_wins", Assert.Single(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests).id);

            WindowManager.GetWindow<MatchGamePanel>().OnChallenge();
            FrameLoop.Run(2);
            var panel = WindowManager.GetWindow<QuestsPanel>();

            var row = Assert.Single(panel.GetComponentsInChildren<QuestsUIHandler>());
            // The progress label reads progress over goal, here 5/5.
            Assert.Equal("5/5", TestWorld.Widget<Text>(row, "progressLabel").text);
            // The title shows the translationTitle key as it is stored.
            Assert.Equal("quest_wins_title", TestWorld.Widget<Text>(row, "titleLabel").text);
            var claim = TestWorld.Widget<Button>(row, "claimRewardButton");
            Assert.True(claim.gameObject.activeSelf);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                claim.onClick.Invoke();
                // The loading object appears as soon as the claim is sent, before any frame runs.
                Assert.True(TestWorld.Widget<Transform>(panel, "questLoadingObject").gameObject.activeSelf);
                FrameLoop.Run(3);
            }));
            // The unconfirmed claim ends with the loading object hidden again.
            Assert.False(TestWorld.Widget<Transform>(panel, "questLoadingObject").gameObject.activeSelf);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            // The 150 MO reward was not paid, so the balance stays 0.
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
            // The quest was not removed by the unconfirmed claim.
            Assert.Equal("q_wins", Assert.Single(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests).id);
        }
    }
}
