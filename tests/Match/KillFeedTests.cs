/*
 * Sends a kill as the server would and checks that the battle chat's kill feed shows it. The test
 * enters the match with a hero unit config and a user-object config, and sends the two users. It
 * spawns each user's object and hero, links them by RPC, and spawns the in-match messages object.
 * It then delivers a serialised kill message through that object's RPC and reads the one active
 * feed entry's private labels.
 */
using Assets.Scripts.UI.Chat;
using Core;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class KillFeedTests
    {
        /// <summary>
        /// Reads a private instance Text field by name through reflection; a wrong name makes
        /// GetField return null, so GetValue throws.
        /// </summary>
        private static Text LabelOf(UIKillMessage message, string field)
        {
            return (Text)typeof(UIKillMessage).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(message);
        }

        /// <summary>The server's kill message puts "killer - victim" into the battle chat's kill feed.</summary>
        [Fact]
        public void KillMessageShowsKillerAndVictimInTheFeed()
        {
            TestWorld.Reset();
            var hero = MatchWorld.ObjectConfig("Hero", ScriptableObject.CreateInstance<TeamAspectConfig>());
            hero.GameObjectType = Core.Shared.GameLogic.GameObjects.GameObjectType.Unit;
            var player = MatchWorld.ObjectConfig("Player", ScriptableObject.CreateInstance<TeamAspectConfig>(), ScriptableObject.CreateInstance<UserUnitRespawnControlConfig>());
            player.GameObjectType = Core.Shared.GameLogic.GameObjects.GameObjectType.UserObject;
            MatchWorld.Enter(hero, player);
            var configs = Core.SharedSingletons.ConfigsContainer;
            MatchWorld.SendUsers(1, (1, "Killer", Team.Team0), (2, "Victim", Team.Team1));
            // Each user's object with its respawn control, which joins the user's unit when the server names it.
            foreach (var (userId, team) in new[] { ((short)1, Team.Team0), ((short)2, Team.Team1) })
            {
                // Net ids follow the user id: user 2 gets object 42 and hero 92.
                var user = MatchWorld.Spawn(player, 40u + (uint)userId, userId, w =>
                {
                    // Team state comes before respawn state because the Player config lists the
                    // team aspect first, and state is read in component order.
                    w.Write(true); w.Write((byte)team);
                    w.Write(true); w.Write("Hero"); w.Write(0);   // respawn: character, no deadlines
                    w.Write(false); w.Write(false); w.Write(0f);  // no unit yet, not respawning
                });
                MatchWorld.Spawn(hero, 90u + (uint)userId, userId, w => { w.Write(true); w.Write((byte)team); });
                // Names the hero's net id, tying each user's object to its unit.
                Transport.Rpc(user.GetComponent<UserUnitRespawnControlAspect>(), "RpcSetUnitNetworkId", w => w.WritePackedUInt32(90u + (uint)userId));
            }
            // Scene id 4 is the in-match messages object, which the RPC below needs to find.
            MatchWorld.SpawnSceneObject(4, 54);

            var message = new InGameKillsMessage();
            message.Initialize(1, 2, configs.GetConfigNumber(hero));
            Transport.Rpc(Object.FindObjectOfType<InGameMessagesController>(), "RpcSendMessage", w => w.WriteBytesFull(message.Serialize()));

            var messages = (GameObject)TestWorld.Get(Object.FindObjectOfType<UIBattleChat>(), "messagesParent");
            // Inactive entries are included, so only the single active one passes; zero or several
            // active entries fail.
            var shown = System.Linq.Enumerable.Single(messages.GetComponentsInChildren<UIKillMessage>(true), m => m.gameObject.activeSelf);
            Assert.Equal("Killer", LabelOf(shown, "whoLabel").text);
            Assert.Equal("Victim", LabelOf(shown, "deadLabel").text);
        }
    }
}
