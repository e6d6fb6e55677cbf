using System;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class TitleNewsTests
    {
        private static TitleNewsPanel NewsPanel()
        {
            var prefab = new GameObject("TitleNewsUnit");
            var unit = prefab.AddComponent<TitleNewsUnit>();
            unit.titleLabel = TestWorld.Child<Text>(prefab, "Title");
            unit.dataLabel = TestWorld.Child<Text>(prefab, "Data");
            var go = new GameObject("TitleNewsPanel");
            go.SetActive(false);
            var panel = go.AddComponent<TitleNewsPanel>();
            panel.newsPrefab = prefab;
            panel.nesContainer = new GameObject("Container");
            go.SetActive(true);
            return panel;
        }

        [Fact]
        public void TheNewsPanelShowsTheTitleNewsButTheTournamentAndMarksThemRead()
        {
            TestWorld.Reset();
            PlayFabStandIn.News.Add(new TitleNewsItem { NewsId = "n1", Title = "Patch 2", Body = "New map", Timestamp = DateTime.UtcNow.AddDays(-1) });
            PlayFabStandIn.News.Add(new TitleNewsItem { NewsId = "t1", Title = PlayFabTitleNewsCtrl.TAG_TOURNAMENT, Body = "Cup", Timestamp = DateTime.UtcNow });
            TestWorld.SignIn();
            PlayFabTitleNewsCtrl.UpdateTitleNews();
            // The library panel's indicator asks first.
            Assert.True(PlayFabTitleNewsCtrl.HasUnreadedNews());

            var panel = NewsPanel();

            var rows = panel.nesContainer.GetComponentsInChildren<TitleNewsUnit>();
            Assert.Equal(new[] { "Patch 2" }, rows.Select(r => r.titleLabel.text));
            Assert.Equal("New map", rows[0].dataLabel.text);
            Assert.False(PlayFabTitleNewsCtrl.HasUnreadedNews());
        }
    }
}
