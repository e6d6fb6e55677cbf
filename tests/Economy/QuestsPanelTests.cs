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
        private const string QuestsInfo =
            "{\"quests\":[{\"id\":\"q_wins\",\"translationTitle\":\"quest_wins_title\",\"translationDesc\":\"quest_wins_desc\"," +
            "\"levels\":[{\"progressStatus\":{\"wins\":{\"value\":5}},\"reward\":[{\"type\":\"currency\",\"currency\":\"MO\",\"value\":150}]}]," +
            "\"level\":0,\"progress\":{\"wins\":3}}],\"lastGivenTime\":0,\"maxQuestsCount\":3,\"delayBetweenQuests\":8," +
            "\"replaceCost\":[0,10],\"lastChange\":0,\"changeCount\":0}";

        private static GameObject QuestRowPrefab()
        {
            var go = new GameObject("QuestRow");
            go.SetActive(false);
            var row = go.AddComponent<QuestsUIHandler>();
            foreach (var label in new[] { "titleLabel", "descriptionLabel", "progressLabel", "revardLabel", "swapCostText" })
            {
                TestWorld.Set(row, label, TestWorld.Child<Text>(go, label));
            }
            TestWorld.Set(row, "progressSprite", TestWorld.Child<Image>(go, "Progress"));
            TestWorld.Set(row, "newChallengeMark", new GameObject("New"));
            TestWorld.Set(row, "contentPos", TestWorld.Child<Image>(go, "Content").transform);
            TestWorld.Set(row, "swapButton", TestWorld.Child<Button>(go, "Swap").gameObject);
            TestWorld.Set(row, "swapCostBlock", new GameObject("SwapCost"));
            TestWorld.Set(row, "inActiveStars", new GameObject[0]);
            TestWorld.Set(row, "activeStars", new GameObject[0]);
            TestWorld.Set(row, "claimRewardButton", TestWorld.Child<Button>(go, "Claim"));
            TestWorld.Set(row, "progressObject", new GameObject("Animating"));
            var ads = new GameObject("Ads");
            ads.transform.SetParent(go.transform);
            ads.AddComponent<Button>();
            TestWorld.Set(ads.AddComponent<AdsButton>(), "progressionObject", new GameObject("AdsProgress"));
            TestWorld.Set(row, "adsButton", ads.GetComponent<AdsButton>());
            go.SetActive(true);
            return go;
        }

        [Fact]
        public void TheQuestsPanelShowsTheServersQuestsAndAClaimTheServerDoesNotConfirmPaysNothing()
        {
            TestWorld.Reset();
            var playFabId = SignedIn.Player("quests-device-1");
            PlayFabStandIn.TitleData["adsSettings"] = "{\"ViewsMaxCount\":5}";
            new GameObject("AdsCtrl").AddComponent<AdsCtrl>();
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            new GameObject("PlayFabQuestsCtrl").AddComponent<PlayFabQuestsCtrl>();
            FrameLoop.Run(1);
            PlayFabStandIn.SetReadOnlyData(playFabId, "userQuestsInfo", QuestsInfo);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.Equal("q_wins", Assert.Single(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests).id);

            var go = new GameObject("QuestsPanel");
            go.SetActive(false);
            var panel = go.AddComponent<QuestsPanel>();
            var loading = new GameObject("Loading");
            TestWorld.Set(panel, "questPrefab", QuestRowPrefab());
            TestWorld.Set(panel, "questLoadingObject", loading);
            TestWorld.Set(panel, "positions", new List<Transform> { new GameObject("Slot0").transform, new GameObject("Slot1").transform });
            panel.Activate();

            var rows = (List<QuestsUIHandler>)TestWorld.Get(panel, "quests");
            var row = Assert.Single(rows);
            Assert.Equal("3/5", ((Text)TestWorld.Get(row, "progressLabel")).text);
            Assert.Equal("quest_wins_title", ((Text)TestWorld.Get(row, "titleLabel")).text);
            Assert.False(((Button)TestWorld.Get(row, "claimRewardButton")).gameObject.activeSelf);

            row.ClaimReward();
            FrameLoop.Run(10);
            Assert.False(loading.activeSelf);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            Assert.Equal(0, PlayFabUserInfoCtrl.GetCurrency("MO"));
            Assert.Equal("q_wins", Assert.Single(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests).id);
        }
    }
}
