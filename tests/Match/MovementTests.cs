using System.Collections.Generic;
using System.Reflection;
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// Units move by what the server sends, and the player's own input goes to the server.
    /// </summary>
    public class MovementTests
    {
        /// <summary>
        /// A unit's initial state: its body (collider on, solid, radius) and its movable aspect.
        /// </summary>
        private static void UnitState(NetworkWriter w)
        {
            w.Write(true); w.Write(false); w.Write(0.5f);
            w.Write(false);
            // Smart-serialised values: fly, stop, fixed input, fixed direction, ghost; the
            // movement mode (mode, direction, begin time) and the speed (speed, begin time).
            w.Write(false); w.Write(false); w.Write(false); w.Write(false); w.Write(false);
            w.Write((short)0); w.Write(Vector3.zero); w.Write(0f);
            w.Write(4f); w.Write(0f);
            w.Write(false);
        }

        /// <summary>
        /// The hero's config: its body and its movement, with the given control.
        /// </summary>
        private static GameObjectConfig Hero(params AspectConfig[] control)
        {
            var body = ScriptableObject.CreateInstance<CollidableObjectAspectConfig>();
            body.IsNeedUseRigidbody = true;
            var aspects = new List<AspectConfig> { body, ScriptableObject.CreateInstance<ClassicMovableAspectConfig>() };
            aspects.AddRange(control);
            return MatchWorld.ObjectConfig("Hero", aspects.ToArray());
        }

        [Fact]
        public void ServerPositionsMoveAnotherPlayersUnit()
        {
            TestWorld.Reset();
            var hero = Hero();
            InMatch(hero);
            var go = MatchWorld.Spawn(hero, 51, 2, UnitState);
            var movable = go.GetComponent<ClassicMovableAspect>();

            var now = SynhStatic.Timestamp;
            Transport.Rpc(movable, "RpcMovementPosition", w => { w.Write(new Vector3(1, 0, 2)); w.Write(now); });
            Transport.Rpc(movable, "RpcMovementPosition", w => { w.Write(new Vector3(3, 0, 2)); w.Write(now + 1f); });
            FrameLoop.Run(30);

            Assert.InRange(go.transform.position.x, 1.5f, 3f);
            Assert.Equal(2f, go.transform.position.z, 2);
        }

        /// <summary>
        /// The hash of a command of the player's control, as the server compiles it in.
        /// </summary>
        private static int CommandHash(string command)
        {
            return (int)typeof(PlayerControlAspect).GetField("kCmd" + command, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        /// <summary>
        /// The start with the player joining a match with the given content: the match scene up
        /// and the clock synced with the game server.
        /// </summary>
        private static void InMatch(params GameObjectConfig[] content)
        {
            MatchWorld.Enter(content);
            Assert.True(Client.UnityNetworkController.IsConnected);
            Assert.True(SynhStatic.TimeSynhronisedComplete);
        }

        [Fact]
        public void PlayersMovementGoesToTheServerAsCommands()
        {
            TestWorld.Reset();
            var player = MatchWorld.ObjectConfig("Player", ScriptableObject.CreateInstance<PlayerControlAspectConfig>(), ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>());
            player.GameObjectType = GameObjectType.UserObject;
            TestWorld.Set(player, "ClientAspectsConfigs", new[] { new AspectsConfigContainer { IsStarted = true, AspectConfig = ScriptableObject.CreateInstance<UserUIAspectConfig>() } });
            var hero = Hero(ScriptableObject.CreateInstance<UserUnitControlAspectConfig>());
            InMatch(player, hero);
            // The server's side of the commands: hash, sender and arguments, as the server reads them.
            var directions = new List<Vector3>();
            var positions = new List<Vector3>();
            NetworkServer.RegisterHandler(MsgType.Command, message =>
            {
                var hash = (int)message.reader.ReadPackedUInt32();
                Assert.Equal(41u, message.reader.ReadPackedUInt32());
                if (hash == CommandHash("CmdSyncMovementDirection"))
                {
                    directions.Add(((int)message.reader.ReadPackedUInt32()).DecodeDirectionVectorXZ());
                }
                else if (hash == CommandHash("CmdClientMoveHistory"))
                {
                    positions.Add(message.reader.ReadVector3());
                }
            });

            var user = MatchWorld.Spawn(player, 41, 1, w =>
            {
                w.Write(false); w.Write(false);              // not stunned
                w.Write(true); w.Write("Hero"); w.Write(0);   // respawn: character, no deadlines
                w.Write(false); w.Write(false); w.Write(0f);  // no unit yet, not respawning
            });
            MatchWorld.Own(user);
            var unit = MatchWorld.Spawn(hero, 42, 1, w => { UnitState(w); w.Write(false); });
            Transport.Rpc(user.GetComponent<UserUnitRespawnControlAspect>(), "RpcSetUnitNetworkId", w => w.WritePackedUInt32(42));
            FrameLoop.Run(20);
            Assert.Equal(Vector3.zero, directions[0]);
            Assert.Equal(new Vector3(1, 0, 2), positions[positions.Count - 1]);

            // The server puts the player's unit far from where the client has it: the unit jumps
            // there, and the client's position history reports it.
            var now = SynhStatic.Timestamp;
            var movable = unit.GetComponent<ClassicMovableAspect>();
            Transport.Rpc(movable, "TargetMovementPosition", w => { w.Write(new Vector3(9, 0, 2)); w.Write(now - 0.5f); });
            Transport.Rpc(movable, "TargetMovementPosition", w => { w.Write(new Vector3(9, 0, 2)); w.Write(now + 0.5f); });
            // Corrections wait out the 1.5 s pause that the unit's synced speed starts.
            FrameLoop.Run(60);

            Assert.Equal(new Vector3(9, 0, 2), unit.transform.position);
            Assert.Equal(new Vector3(9, 0, 2), positions[positions.Count - 1]);
        }
    }
}
