/*
 * Network message carrying tags as two string arrays, Keys first and Values second. Each array is
 * written and read with the generated array helpers in that same order.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class UpdateServerTagsMessage : MessageBase
    {
        public string[] Keys;
        public string[] Values;

        public override void Serialize(NetworkWriter writer)
        {
            Unity.GeneratedNetworkCode._WriteArrayString_None(writer, this.Keys);
            Unity.GeneratedNetworkCode._WriteArrayString_None(writer, this.Values);
        }

        public override void Deserialize(NetworkReader reader)
        {
            this.Keys = Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
            this.Values = Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
        }
    }
}
