/*
 * Announces a special kill for one user. It carries the owner's short id and the special type as
 * one byte, and on arrival shows an announcement using that user's team.
 */
using System;
using Assets.Scripts.UI.Common;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public class InGameSpecialKillsMessage : InGameMessage
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameUsersContainer Users => global::Core.Client.Game.Data.Users;

        public short OwnerId { get; private set; }
        public SpecialKillMessageType SpecialMessageType { get; private set; }

        public override MessageType Type
        {
            get { return MessageType.SpecialKillsMessage; }
        }

        public void Initialize(short ownerId, SpecialKillMessageType killMessageType)
        {
            OwnerId = ownerId;
            SpecialMessageType = killMessageType;
        }
        
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(OwnerId);
            // The enum is cast to a byte, so only values 0 to 255 survive the trip.
            writer.Write((byte) SpecialMessageType);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            OwnerId = reader.ReadInt16();
            SpecialMessageType = (SpecialKillMessageType) reader.ReadByte();
        }
        
        protected override void SelfLogic()
        {
            // OwnerId must name a user this client knows, because that user's team is looked up
            // here.
            UIController.Instance.ShowAnnouncement(OwnerId, SpecialMessageType, Users.GetUser(OwnerId).InGameUserModel.Team);
        }
    }
}
