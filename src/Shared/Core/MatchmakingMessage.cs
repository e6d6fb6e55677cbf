/*
 * Network message with three strings, MatchType, userPlayfabId and userTeam, all sent as text.
 * Deserialize must read them in the order Serialize writes them.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class MatchmakingMessage : MessageBase
    {
        public string MatchType;
        public string userPlayfabId;
        public string userTeam;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(MatchType);
            writer.Write(userPlayfabId);
            writer.Write(userTeam);
        }

        public override void Deserialize(NetworkReader reader)
        {
            MatchType = reader.ReadString();
            userPlayfabId = reader.ReadString();
            userTeam = reader.ReadString();
        }
    }
}
