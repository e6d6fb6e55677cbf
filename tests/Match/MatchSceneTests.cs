using Assets.Scripts.UI.Common;
using Core;
using Core.Shared.FogOfWar;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.GameModes;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Match
{
    public class MatchSceneTests
    {
        /// <summary>After the join handshake the client runs in the match scene as the start creates it (the mode with its network parts, time synced with the server, fog of war, the battle HUD with its minimap, the UI manager) and puts the matching screen away; leaving the match ends the fog and the HUD.</summary>
        [Fact]
        public void AfterTheHandshakeTheMatchSceneRunsAndLeavingItEndsFogAndHud()
        {
            TestWorld.Reset();
            MatchWorld.Enter();

            Assert.Equal("WaterDefence", SceneManager.GetActiveScene().name);
            // The matching screen's panels were put away once the fade after the game start ended.
            Assert.False(MatchingUIController.MatchingInfoPanel.gameObject.activeSelf);
            Assert.False(MatchingUIController.FriendsPanel.gameObject.activeSelf);
            var mode = Assert.IsType<WaterDefenceMode>(Client.Game.Data.ModeData);
            Assert.NotNull(mode.UserDataNetworkHandler);
            Assert.NotNull(mode.SessionFinisher);
            Assert.NotNull(mode.TimeController);
            Assert.NotNull(mode.WaterTicksController);
            Assert.True(SynhStatic.TimeSynhronisedComplete);
            // The fog runs for the player's team.
            Assert.Equal(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team, FogOfWarManager.FogController.LocalUserTeam);
            Assert.Same(UIBattleManager.Instance, UIController.Instance);
            Assert.NotNull(UIBattleManager.Instance.MiniMapController);
            Assert.NotNull(Client.Game.UI);

            Client.ScenesManager.ExitToMenu();
            FrameLoop.Run(300);

            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
            Assert.Null(FogOfWarManager.FogController);
            Assert.Null(UIController.Instance);
        }
    }
}
