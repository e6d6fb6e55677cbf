/*
 * Generic server event: a one-byte EventType sent packed, followed by an opaque EventData byte
 * block read back with its size. The byte cast on read restores the original type value.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class ServerEventMessage : MessageBase
    {
        public byte EventType;
        public byte[] EventData;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32(EventType);
            writer.WriteBytesFull(EventData);
        }

        public override void Deserialize(NetworkReader reader)
        {
            EventType = (byte) reader.ReadPackedUInt32();
            EventData = reader.ReadBytesAndSize();
        }
    }
}
