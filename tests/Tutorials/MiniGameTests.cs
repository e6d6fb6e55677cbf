using MiniGame;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F3: the mini game that MiniGameCreator places on the matching screen, played on the frame loop.
    /// </summary>
    public class MiniGameTests
    {
        [Fact]
        public void TheMatchingScreenHoldsTheMiniGameWhichStartsAndCountsPoints()
        {
            TestWorld.Menu();
            MatchingUIController.ShowMatchMakingPanel(true);
            FrameLoop.Run(3);
            var game = MatchingUIController.MatchingInfoPanel.GetComponentInChildren<MiniGameController>();
            Assert.NotNull(game);
            Assert.True(game.gameObject.activeInHierarchy);
            var playButton = TestWorld.Widget<Button>(game, "playButton");
            var jumpButton = TestWorld.Widget<Button>(game, "jumpButton");
            Assert.True(playButton.gameObject.activeSelf);
            Assert.False(jumpButton.gameObject.activeSelf);

            game.StartGame();
            FrameLoop.Run(60);

            Assert.False(playButton.gameObject.activeSelf);
            Assert.True(game.Scores > 0);
            Assert.Equal(game.Scores.ToString(), TestWorld.Widget<Text>(game, "scorePointsText").text);
        }
    }
}
