using System.Reflection;
using MiniGame;
using UI.UGUI.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F3: the mini game (MiniGameController with PlatformsManager, MovingPlatform, MiniGamePlayer and MiniGameUI)
    /// built as its prefab would be and played on the frame loop.
    /// </summary>
    public class MiniGameTests
    {
        private sealed class MiniGameScene
        {
            public GameObject Field;
            public MiniGameController Controller;
            public MiniGamePlayer Player;
            public GameObject PlayButton;
            public GameObject ResetButton;
            public GameObject JumpButton;
            public Text Score;
            public Text GameOverText;
        }

        private static MiniGameScene Build()
        {
            var scene = new MiniGameScene();
            scene.Field = new GameObject("MiniGame", typeof(RectTransform));
            ((RectTransform)scene.Field.transform).sizeDelta = new Vector2(600f, 200f);

            var platformPrefab = new GameObject("Platform", typeof(RectTransform));
            platformPrefab.AddComponent<Image>();
            platformPrefab.AddComponent<MovingPlatform>();

            scene.Controller = new GameObject("Controller").AddComponent<MiniGameController>();
            scene.Controller.transform.parent = scene.Field.transform;
            TestWorld.Set(scene.Controller, "accelerationChangeWithScores", 10);

            var playerObject = new GameObject("Player", typeof(RectTransform));
            playerObject.transform.parent = scene.Field.transform;
            playerObject.transform.localPosition = new Vector3(-300f, 50f, 0f);
            playerObject.AddComponent<RawImage>().texture = new Texture2D(60, 60);
            playerObject.AddComponent<UIRawImageAnimation>();
            scene.Player = playerObject.AddComponent<MiniGamePlayer>();
            TestWorld.Set(scene.Player, "miniGameController", scene.Controller);
            TestWorld.Set(scene.Player, "gravity", 1f);
            TestWorld.Set(scene.Player, "jumpSpeed", 5f);
            TestWorld.Set(scene.Player, "gravityChangeSpeed", 3f);

            var manager = scene.Field.AddComponent<PlatformsManager>();
            TestWorld.Set(manager, "platformPrefab", platformPrefab);
            TestWorld.Set(manager, "player", scene.Player);
            TestWorld.Set(manager, "platformStartSpeed", 300f);
            TestWorld.Set(manager, "platformAcceleration", 30f);

            var uiObject = new GameObject("UI");
            uiObject.SetActive(false);
            var ui = uiObject.AddComponent<MiniGameUI>();
            scene.PlayButton = new GameObject("Play");
            scene.ResetButton = new GameObject("Reset");
            scene.JumpButton = new GameObject("Jump");
            scene.Score = new GameObject("Score").AddComponent<Text>();
            scene.GameOverText = new GameObject("GameOver").AddComponent<Text>();
            TestWorld.Set(ui, "miniGameController", scene.Controller);
            TestWorld.Set(ui, "playButton", scene.PlayButton);
            TestWorld.Set(ui, "resetButton", scene.ResetButton);
            TestWorld.Set(ui, "jumpButton", scene.JumpButton);
            TestWorld.Set(ui, "scorePointsText", scene.Score);
            TestWorld.Set(ui, "gameOverText", scene.GameOverText);
            uiObject.SetActive(true);

            FrameLoop.RunFrame();
            return scene;
        }

        /// <summary>Runs frames until the round is over; returns the frames it took, or -1.</summary>
        private static int RunUntilGameOver(MiniGameScene scene, int maxFrames)
        {
            var over = false;
            System.Action onOver = () => over = true;
            scene.Controller.OnGameOver += onOver;
            for (var frame = 1; frame <= maxFrames; frame++)
            {
                FrameLoop.RunFrame();
                if (over)
                {
                    scene.Controller.OnGameOver -= onOver;
                    return frame;
                }
            }
            scene.Controller.OnGameOver -= onOver;
            return -1;
        }

        [Fact]
        public void MiniGameStartsScoresAndEndsWhenThePlayerStandsOverTheGap()
        {
            TestWorld.Reset();
            var scene = Build();
            try
            {
                scene.Controller.StartGame();
                Assert.False(scene.PlayButton.activeSelf);
                Assert.True(scene.JumpButton.activeSelf);

                var frames = RunUntilGameOver(scene, 300);

                Assert.InRange(frames, 1, 300);
                Assert.True(scene.Controller.Scores > 0);
                Assert.Equal(scene.Controller.Scores.ToString(), scene.Score.text);
                Assert.True(scene.GameOverText.gameObject.activeSelf);
                Assert.True(scene.ResetButton.activeSelf);
                Assert.False(scene.JumpButton.activeSelf);
                var y = scene.Player.transform.localPosition.y;
                FrameLoop.Run(5);
                Assert.True(scene.Player.transform.localPosition.y < y);
            }
            finally
            {
                Object.DestroyImmediate(scene.Field);
            }
        }

        [Fact]
        public void JumpingOverTheGapKeepsTheRoundGoingAndResetStartsAFreshRound()
        {
            TestWorld.Reset();
            var scene = Build();
            try
            {
                scene.Controller.StartGame();
                var standingFrames = RunUntilGameOver(scene, 300);
                Assert.True(standingFrames > 0);

                scene.Controller.ResetGame();
                Assert.Equal(50f, scene.Player.transform.localPosition.y);
                Assert.False(scene.GameOverText.gameObject.activeSelf);

                FrameLoop.Run(standingFrames - 3);
                scene.Player.Jump();
                var frames = RunUntilGameOver(scene, 6);

                Assert.Equal(-1, frames);
                Assert.True(scene.Controller.Scores > 0);
            }
            finally
            {
                Object.DestroyImmediate(scene.Field);
            }
        }
    }
}
