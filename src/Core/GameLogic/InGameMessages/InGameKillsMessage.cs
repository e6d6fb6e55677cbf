/*
 * Kill-feed message that carries the killer and victim user ids as shorts and a config id as an
 * int, eight bytes after the type byte. On arrival it resolves both ids to user objects and the
 * config id to a GameObjectConfig, then adds a kill line to the battle chat.
 */
using System;
using Assets.Scripts.UI.Chat;
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public class InGameKillsMessage : InGameMessage
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameUsersContainer Users => global::Core.Client.Game.Data.Users;

        public short KillerId { get; private set; }
        public short VictimId { get; private set; }
        public int ConfigId { get; private set; }

        public override MessageType Type
        {
            get { return MessageType.KillsMessage; }
        }

        public void Initialize(short killerId, short victimId, int configId)
        {
            KillerId = killerId;
            VictimId = victimId;
            ConfigId = configId;
        }
        
        /// <summary>
        /// The order here must match DeserializeData: killer, victim, config.
        /// </summary>
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(KillerId);
            writer.Write(VictimId);
            writer.Write(ConfigId);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            KillerId = reader.ReadInt16();
            VictimId = reader.ReadInt16();
            ConfigId = reader.ReadInt32();
        }
        
        protected override void SelfLogic()
        {
            // Both ids are looked up in this client's user container, so they must name users this
            // client knows.
            var killer = Users.GetUser(KillerId).InGameUserModel.GetUserObject();
            var victim = Users.GetUser(VictimId).InGameUserModel.GetUserObject();
            var victimRole = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(ConfigId);
            UIBattleChat.AddKillMessage(killer, victim, victimRole);
        }
    }
}
