/*
 * Network message carrying one string, FakePlayFabId, which is written and read back as its only
 * field.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class LocalMatchmakeMessage : MessageBase
    {
        public string FakePlayFabId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(FakePlayFabId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            FakePlayFabId = reader.ReadString();
        }
    }
}
