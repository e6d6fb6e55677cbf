using System.Collections.Generic;
using Assets.Scripts.UI.Chat;
using Core;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Shared.Models;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    public class KillFeedTests
    {
        private static InGameUserModel User(short id, string name, Team team)
        {
            var w = new NetworkWriter();
            w.Write(id); w.Write(1); w.Write(name); w.Write("Hero"); w.Write("PF" + id); w.Write(false);
            w.Write((byte)team); w.Write(0);
            var reader = new NetworkReader(w);
            return new InGameUserModel(ref reader);
        }

        private static T Prefab<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        private static Text Label(UIKillMessage message, string field)
        {
            var label = new GameObject(field).AddComponent<Text>();
            TestWorld.Set(message, field, label);
            return label;
        }

        private static Text LabelOf(UIKillMessage message, string field)
        {
            return (Text)typeof(UIKillMessage).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(message);
        }

        /// <summary>E14: the server's kill message puts "killer - victim" into the battle chat's kill feed.</summary>
        [Fact]
        public void KillMessageShowsKillerAndVictimInTheFeed()
        {
            TestWorld.Reset();
            MatchWorld.Mode<DeathMatchMode>();
            var hero = MatchWorld.ObjectConfig("Hero", ScriptableObject.CreateInstance<TeamAspectConfig>());
            hero.GameObjectType = Core.Shared.GameLogic.GameObjects.GameObjectType.Unit;
            var configs = MatchWorld.Configs(hero);
            Client.Game.Data.Users.Set(new List<InGameUserModel> { User(1, "Killer", Team.Team0), User(2, "Victim", Team.Team1) });
            var killer = MatchWorld.Spawn(hero, 91, 1, w => { w.Write(true); w.Write((byte)Team.Team0); });
            var victim = MatchWorld.Spawn(hero, 92, 2, w => { w.Write(true); w.Write((byte)Team.Team1); });
            Client.Game.Data.Users.GetUser(1).InGameUserModel.UpdateUserObject(Client.Game.Data.ModeData.ObjectsContainer.GetObject(91));
            Client.Game.Data.Users.GetUser(2).InGameUserModel.UpdateUserObject(Client.Game.Data.ModeData.ObjectsContainer.GetObject(92));

            var killPrefab = Prefab<UIKillMessage>("KillMessage");
            Label(killPrefab, "whoLabel");
            Label(killPrefab, "deadLabel");
            TestWorld.Set(killPrefab, "playerSprite", new GameObject("Player").AddComponent<Image>());
            TestWorld.Set(killPrefab, "canvasGroup", killPrefab.gameObject.AddComponent<CanvasGroup>());
            var chatObject = new GameObject("BattleChat");
            chatObject.SetActive(false);
            var chat = chatObject.AddComponent<UIBattleChat>();
            TestWorld.Set(chat, "killMessagePrefab", killPrefab);
            TestWorld.Set(chat, "connectionMessagePrefab", Prefab<UIConnectionMessage>("ConnectionMessage"));
            TestWorld.Set(chat, "notificationMessagePrefab", Prefab<UIKillNotificationMessage>("KillNotification"));
            var messages = new GameObject("Messages");
            TestWorld.Set(chat, "messagesParent", messages);
            TestWorld.Set(chat, "emoticonesGrid", new GameObject("Grid"));
            TestWorld.Set(chat, "emoticonesRoot", new GameObject("EmoticonesRoot"));
            TestWorld.Set(chat, "emoticonesBtn", new GameObject("EmoticonesButton"));
            TestWorld.Set(chat, "emoticonesBackSprite", new GameObject("Back").AddComponent<Image>());
            chatObject.SetActive(true);
            new GameObject("InGameMessages").AddComponent<InGameMessagesController>();
            FrameLoop.Run(1);

            var message = new InGameKillsMessage();
            message.Initialize(1, 2, configs.GetConfigNumber(hero));
            InGameMessagesController.Deserialize(message.Serialize());

            var shown = System.Linq.Enumerable.Single(messages.GetComponentsInChildren<UIKillMessage>(true), m => m.gameObject.activeSelf);
            Assert.Equal("Killer", LabelOf(shown, "whoLabel").text);
            Assert.Equal("Victim", LabelOf(shown, "deadLabel").text);
        }
    }
}
