/*
 * Client event message carrying one network object id, written as a packed unsigned integer so
 * small ids take fewer bytes on the wire.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class SellObjectEventMessage : ClientEventMessage
    {
        public uint NetId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32(NetId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            NetId = reader.ReadPackedUInt32();
        }
    }
}
