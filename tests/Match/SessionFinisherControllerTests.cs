using System.Collections.Generic;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ResultScreen;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Match
{
    public class SessionFinisherControllerTests
    {
        /// <summary>E17: the server's finish RPC ends the match on the client, names the winners, turns the player's camera to the finish and, as time slows, shows the results panel with the mode's summary: the player's team won.</summary>
        [Fact]
        public void FinishRpcEndsTheMatchAndTheResultsShowTheWin()
        {
            TestWorld.Reset();
            // The player's user object, with its team and camera, as the server's content gives it.
            var camera = ScriptableObject.CreateInstance<CameraVisualConfig>();
            camera.DefaultCameraSettings = new CameraSettings();
            camera.ModeSettings = new List<CameraModeSettings>();
            var user = MatchWorld.ObjectConfig("User", ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>(), ScriptableObject.CreateInstance<TeamAspectConfig>());
            user.GameObjectType = GameObjectType.UserObject;
            TestWorld.Set(user, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = camera } });
            MatchWorld.Enter(user);
            var finisher = MatchWorld.SpawnMode(new short[0]).SessionFinisher;
            var player = Client.Game.Data.Users.GetCurrent().InGameUserModel;
            MatchWorld.Own(MatchWorld.Spawn(user, 41, player.UniqueId, w =>
            {
                w.Write(true); w.Write("Hero"); w.Write(0); w.Write(false); w.Write(false); w.Write(0f); // respawn: no unit yet
                w.Write(true); w.Write((byte)player.Team);
            }));
            Team winners = Team.NotSetted;
            finisher.OnGameFinished += team => winners = team;

            Transport.Rpc(finisher, "RpcSyncFinishState", w => w.Write((int)player.Team));

            Assert.True(finisher.IsGameFinished);
            Assert.Equal(player.Team, winners);
            Assert.Equal(ClientStatusType.StateGameFinished, Client.StatusManager.Status);
            Assert.Equal(GameState.State.FinisBoard, GameState.activeState);
            Assert.False(Core.Shared.GameLogic.Aspects.Visual.CameraVisualAspect.PlayerModeAvaileable);

            FrameLoop.Run(100);
            var panel = UIBattleManager.Instance.Panels.FinishGameResultsMainPanel;
            Assert.True(panel.gameObject.activeInHierarchy);
            var summary = (UnityEngine.UI.Text)TestWorld.Get(panel.GetComponentInChildren<GameResultsWaterDefence>(), "infoText");
            Assert.Contains(Localization.Get("finish_board_you_won"), summary.text);
        }
    }
}
