/*
 * Network message whose only payload is a PlayFabId string, serialized and read back as one field.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class PlayerPlayFabMessage : MessageBase
    {
        public string PlayFabId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PlayFabId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PlayFabId = reader.ReadString();
        }
    }
}
