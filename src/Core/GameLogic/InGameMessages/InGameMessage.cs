/*
 * Base of the in-game network messages. A message is encoded as one type byte followed by its own
 * payload. Deserialize reads that byte, builds the matching subclass, fills it from the remaining
 * bytes and runs its SelfLogic at once. Every subclass must read its fields in the same order it
 * writes them.
 */
using Assets.Scripts.UI.Common;
using Core.MinimapPing;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public abstract class InGameMessage
    {
        /// <summary>
        /// The members take the implicit values 0 to 6 in order, and that value is the byte sent on
        /// the wire. Reordering or inserting members changes what peers decode.
        /// </summary>
        public enum MessageType : byte
        {
            HealthChangeMessage,
            CritHealthChangeMessage,
            MissMessage,
            MapPingMessage,
            InGameChatMessage,
            KillsMessage,
            SpecialKillsMessage,
        }

        public abstract MessageType Type { get; }

        protected abstract void SerializeData(NetworkWriter writer);
        protected abstract void DeserializeData(NetworkReader reader);

        public static InGameMessage Deserialize(byte[] data)
        {
            NetworkReader reader = new NetworkReader(data);
            InGameMessage.MessageType type = (InGameMessage.MessageType)reader.ReadByte();

            InGameMessage message = null;
            switch (type)
            {
                case MessageType.HealthChangeMessage:
                    message = new HealthChangeMessage();
                    break;

                case MessageType.CritHealthChangeMessage:
                    message = new CritHealthChangeMessage();
                    break;

                case MessageType.MissMessage:
                    message = new MissMessage();
                    break;

                case MessageType.MapPingMessage:
                    message = new MapPingMessage();
                    break;
                
                case MessageType.InGameChatMessage:
                    message = new InGameChatMessage();
                    break;
                
                case MessageType.KillsMessage:
                    message = new InGameKillsMessage();
                    break;
                
                case MessageType.SpecialKillsMessage:
                    message = new InGameSpecialKillsMessage();
                    break;
                
                // An unknown byte leaves message null, so nothing is read or run and null is
                // returned.
                default:
                    Debug.LogError("Not implemented Message Type!");
                    break;
            }

            message?.DeserializeData(reader);
            message?.SelfLogic();

            return message;
        }

        public byte[] Serialize()
        {
            NetworkWriter writer = new NetworkWriter();

            writer.Write((byte)Type);
            SerializeData(writer);

            return writer.AsArray();
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to show their effect when the message is
        /// received.
        /// </summary>
        protected virtual void SelfLogic()
        {
        }
    }
}
