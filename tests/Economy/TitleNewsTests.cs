/*
 * Checks that the news panel, reached through the library, lists the title's news but leaves out
 * the item titled with the tournament tag, and that opening the panel marks the news as read. Two
 * items are seeded before sign-in, a day apart, and the news is fetched before the panel opens.
 */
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
        [Fact]
        public void TheNewsPanelShowsTheTitleNewsButTheTournamentAndMarksThemRead()
        {
            TestWorld.Reset();
            PlayFabStandIn.News.Add(new TitleNewsItem { NewsId = "n1", Title = "Patch 2", Body = "New map", Timestamp = DateTime.UtcNow.AddDays(-1) });
            // This is the newer item, but its title is the tournament tag, so the panel must not
            // list it.
            PlayFabStandIn.News.Add(new TitleNewsItem { NewsId = "t1", Title = PlayFabTitleNewsCtrl.TAG_TOURNAMENT, Body = "Cup", Timestamp = DateTime.UtcNow });
            TestWorld.SignIn();
            PlayFabTitleNewsCtrl.UpdateTitleNews();
            FrameLoop.Run(3);
            // The library panel's indicator asks first.
            Assert.True(PlayFabTitleNewsCtrl.HasUnreadedNews());

            WindowManager.GetWindow<MatchGamePanel>().OnLibrary();
            FrameLoop.Run(2);
            var library = WindowManager.GetWindow<LibraryPanel>();
            library.OnNews();
            FrameLoop.Run(2);
            var panel = library.newsPanel.GetComponent<TitleNewsPanel>();

            var rows = panel.nesContainer.GetComponentsInChildren<TitleNewsUnit>();
            Assert.Equal(new[] { "Patch 2" }, rows.Select(r => r.titleLabel.text));
            Assert.Equal("New map", rows[0].dataLabel.text);
            Assert.False(PlayFabTitleNewsCtrl.HasUnreadedNews());
        }
    }
}
