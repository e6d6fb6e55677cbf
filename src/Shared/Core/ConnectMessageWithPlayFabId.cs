/*
 * Network message whose whole payload is the single PlayFabId string, written by Serialize and
 * read back by Deserialize.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class ConnectMessageWithPlayFabId : MessageBase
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
