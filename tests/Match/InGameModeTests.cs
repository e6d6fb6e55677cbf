using Core;
using Core.Aspects.Configs.CaptureConfigs;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using UI.UGUI.HUD;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class InGameModeTests
    {
        /// <summary>The mode counts each user's spawned objects by config; an object the level lists no limit for can't be bought, and an unknown user gets no slot.</summary>
        [Fact]
        public void ModeCountsEachUsersObjectsAndGivesNoSlotWithoutALimit()
        {
            TestWorld.Reset();
            var tower = MatchWorld.ObjectConfig("Tower");
            var wall = MatchWorld.ObjectConfig("Wall");
            MatchWorld.Enter(tower, wall);
            var mode = MatchWorld.SpawnMode(new short[] { 1, 2 });
            MatchWorld.Spawn(tower, 81, 1, null);
            MatchWorld.Spawn(tower, 82, 1, null);
            MatchWorld.Spawn(wall, 83, 2, null);

            Assert.Equal(2, mode.ObjectsContainer.GetObjectCount(tower, 1));
            Assert.Equal(0, mode.ObjectsContainer.GetObjectCount(tower, 2));
            Assert.Equal(1, mode.ObjectsContainer.GetObjectCount(wall, 2));
            Assert.NotNull(mode.GetUsersData(2));
            Assert.Null(mode.GetUsersData(3));
            Assert.False(mode.IsHasFreeSlot(tower, 2));
            Assert.False(mode.IsHasFreeSlot(wall, 3));
        }

        /// <summary>A deathmatch chosen by the player (a game with bots) runs in its scene; the water counter shows each team's collected water of the water needed to win, the player's team in the first slot.</summary>
        [Fact]
        public void DeathmatchCounterShowsEachTeamsWaterOfTheWinningAmount()
        {
            TestWorld.Reset();
            MatchWorld.Enter(MatchType.DeathMatch);
            Assert.Equal("DeathMatch", SceneManager.GetActiveScene().name);
            // Water for a win 10; team 0 has 3, team 1 has 1; no player's water yet.
            var mode = Assert.IsType<DeathMatchMode>(MatchWorld.SpawnMode(new short[0], modeState: w => { w.Write(10); w.Write(3); w.Write(1); w.Write(0); }));
            Assert.Equal(3, mode.WaterController.GetTeamWaterCount(Team.Team0));

            var counter = Object.FindObjectOfType<UIKillsCounter>();
            var ours = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team == Team.Team0 ? "3/10" : "1/10";
            var theirs = ours == "3/10" ? "1/10" : "3/10";
            Assert.Equal(ours, TestWorld.Widget<Text>(counter, "team0KillsText").text);
            Assert.Equal(theirs, TestWorld.Widget<Text>(counter, "team1KillsText").text);
        }

        /// <summary>A capture-points match chosen by the player counts down; in its last seconds the clock shows big digits and the team holding fewer of the level's points is told that it is losing.</summary>
        [Fact]
        public void CapturePointsTellsTheTeamWithFewerPointsInTheLastSeconds()
        {
            TestWorld.Reset();
            // The level's two points (scene content), both held by team 0.
            var capture = ScriptableObject.CreateInstance<CapturablePointAspectConfig>();
            capture.NecessaryCaptureValue = 100;
            var point = MatchWorld.ObjectConfig("Point", ScriptableObject.CreateInstance<TeamAspectConfig>(), capture);
            MatchWorld.Enter(MatchType.Captured, point);
            var mode = Assert.IsType<CapturedPointsMode>(MatchWorld.SpawnMode(new short[0]));
            System.Action<UnityEngine.Networking.NetworkWriter> held = w =>
            {
                w.Write(true); w.Write((byte)Team.Team0); w.Write(100f);
                w.Write(true); w.Write(false); w.Write(true); w.Write(1.5f); w.Write((byte)0); w.Write((int)Team.Team0);
            };
            mode.CapturablePointsAspects = new[]
            {
                MatchWorld.Spawn(point, 31, 0, held).GetComponent<CapturablePointAspect>(),
                MatchWorld.Spawn(point, 32, 0, held).GetComponent<CapturablePointAspect>(),
            };
            Team losing = Team.NotSetted;
            mode.SessionFinisher.OnTeamGoingToLoose += team => losing = team;

            // The scene's time object: started, not overtime, 85 s of the 90 s match gone.
            MatchWorld.SpawnSceneObject(2, 52, w => { w.Write(true); w.Write(false); w.Write(mode.GameTimeLength - 5f); });
            FrameLoop.Run(120);

            Assert.Equal(Team.Team1, losing);
            var clock = Object.FindObjectOfType<Assets.Scripts.UI.NGUI.HUD.TimerVisualController>();
            var digits = TestWorld.Widget<Text>(clock, "AnimatedSeconds");
            Assert.True(digits.gameObject.activeSelf);
            Assert.InRange(int.Parse(digits.text), 1, 4);
        }
    }
}
