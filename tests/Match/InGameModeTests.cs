using Core;
using Core.Matchmaking;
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
        /// <summary>E18: the mode counts each user's spawned objects by config; an object the level lists no limit for can't be bought, and an unknown user gets no slot.</summary>
        [Fact]
        public void ModeCountsEachUsersObjectsAndGivesNoSlotWithoutALimit()
        {
            TestWorld.Reset();
            var tower = MatchWorld.ObjectConfig("Tower");
            var wall = MatchWorld.ObjectConfig("Wall");
            MatchWorld.Enter();
            var mode = MatchWorld.SpawnMode(new short[] { 1, 2 });
            MatchWorld.Configs(tower, wall);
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

        /// <summary>E18: a deathmatch chosen by the player (a game with bots) runs in its scene; the water counter shows each team's collected water of the water needed to win, the player's team in the first slot.</summary>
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
    }
}
