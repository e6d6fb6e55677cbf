/*
 * Network message carrying two double timestamps, ClientTime then ServerTime, written at full
 * precision and read back in the same order.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class OnTimeSynchMessage : MessageBase
    {
        public double ClientTime;
        public double ServerTime;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(ClientTime);
            writer.Write(ServerTime);
        }

        public override void Deserialize(NetworkReader reader)
        {
            ClientTime = reader.ReadDouble();
            ServerTime = reader.ReadDouble();
        }
    }
}
