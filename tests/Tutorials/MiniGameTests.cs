using MiniGame;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// The mini game that MiniGameCreator places on the matching screen, played on the frame loop by its buttons.
    /// </summary>
    public class MiniGameTests
    {
        /// <summary>
        /// Play starts the run and counts points; Jump lifts the runner, who lands again; the round ends when the runner
        /// stands over the first gap; Reset plays again from no points.
        /// </summary>
        [Fact]
        public void TheMatchingScreensMiniGameIsPlayedByItsButtonsUntilTheRunnerFalls()
        {
            TestWorld.Menu();
            MatchingUIController.ShowMatchMakingPanel(true);
            FrameLoop.Run(3);
            var game = MatchingUIController.MatchingInfoPanel.GetComponentInChildren<MiniGameController>();
            Assert.True(game.gameObject.activeInHierarchy);
            var runner = game.GetComponentInChildren<MiniGamePlayer>().transform;
            var ground = runner.localPosition.y;
            var playButton = TestWorld.Widget<Button>(game, "playButton");
            var jumpButton = TestWorld.Widget<Button>(game, "jumpButton");
            var resetButton = TestWorld.Widget<Button>(game, "resetButton");
            var jumped = 0f;

            var exceptions = TestWorld.Exceptions(() =>
            {
                playButton.onClick.Invoke();
                FrameLoop.Run(1);
                jumpButton.onClick.Invoke();
                FrameLoop.Run(5);
                jumped = runner.localPosition.y - ground;
                TestWorld.RunUntil(() => resetButton.gameObject.activeSelf);
            });

            Assert.Equal(0, exceptions);
            Assert.True(jumped > 0f);
            Assert.False(jumpButton.gameObject.activeSelf);
            Assert.True(game.Scores > 1);
            Assert.Equal(game.Scores.ToString(), TestWorld.Widget<Text>(game, "scorePointsText").text);
            FrameLoop.Run(60);
            Assert.True(runner.localPosition.y < ground);

            resetButton.onClick.Invoke();
            FrameLoop.Run(1);

            Assert.True(jumpButton.gameObject.activeSelf);
            Assert.False(resetButton.gameObject.activeSelf);
            Assert.Equal(ground, runner.localPosition.y);
            Assert.Equal(1, game.Scores);
        }
    }
}
