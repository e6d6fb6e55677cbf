using Assets.Scripts.UI.Chat;
using Core;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class KillFeedTests
    {
        private static Text LabelOf(UIKillMessage message, string field)
        {
            return (Text)typeof(UIKillMessage).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(message);
        }

        /// <summary>E14: the server's kill message puts "killer - victim" into the battle chat's kill feed.</summary>
        [Fact]
        public void KillMessageShowsKillerAndVictimInTheFeed()
        {
            TestWorld.Reset();
            MatchWorld.Enter();
            var hero = MatchWorld.ObjectConfig("Hero", ScriptableObject.CreateInstance<TeamAspectConfig>());
            hero.GameObjectType = Core.Shared.GameLogic.GameObjects.GameObjectType.Unit;
            var configs = MatchWorld.Configs(hero);
            MatchWorld.SendUsers(1, (1, "Killer", Team.Team0), (2, "Victim", Team.Team1));
            MatchWorld.Spawn(hero, 91, 1, w => { w.Write(true); w.Write((byte)Team.Team0); });
            MatchWorld.Spawn(hero, 92, 2, w => { w.Write(true); w.Write((byte)Team.Team1); });
            // Each user's unit, as their respawn control joins it when it arrives.
            Client.Game.Data.Users.GetUser(1).InGameUserModel.UpdateUserObject(Client.Game.Data.ModeData.ObjectsContainer.GetObject(91));
            Client.Game.Data.Users.GetUser(2).InGameUserModel.UpdateUserObject(Client.Game.Data.ModeData.ObjectsContainer.GetObject(92));
            MatchWorld.SpawnSceneObject(4, 54);

            var message = new InGameKillsMessage();
            message.Initialize(1, 2, configs.GetConfigNumber(hero));
            Transport.Rpc(Object.FindObjectOfType<InGameMessagesController>(), "RpcSendMessage", w => w.WriteBytesFull(message.Serialize()));

            var messages = (GameObject)TestWorld.Get(Object.FindObjectOfType<UIBattleChat>(), "messagesParent");
            var shown = System.Linq.Enumerable.Single(messages.GetComponentsInChildren<UIKillMessage>(true), m => m.gameObject.activeSelf);
            Assert.Equal("Killer", LabelOf(shown, "whoLabel").text);
            Assert.Equal("Victim", LabelOf(shown, "deadLabel").text);
        }
    }
}
