/*
 * Network message that carries a short owner id and then a string message id. On arrival it passes
 * itself to the battle chat, which shows an emoticon.
 */
using Assets.Scripts.UI.Chat;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public class InGameChatMessage : InGameMessage
    {
        public short OwnerId { get; private set; }
        public string MessageId { get; private set; }

        public override MessageType Type
        {
            get { return MessageType.InGameChatMessage; }
        }

        /// <summary>
        /// This is the only public way to fill both values before Serialize, because the setters
        /// are private.
        /// </summary>
        public void Initialize(short newOwnerId, string newMessageId)
        {
            OwnerId = newOwnerId;
            MessageId = newMessageId;
        }
        
        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(OwnerId);
            writer.Write(MessageId);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            OwnerId = reader.ReadInt16();
            MessageId = reader.ReadString();
        }

        protected override void SelfLogic()
        {
            UIBattleChat.ShowEmoticone(this);
        }
    }
}
