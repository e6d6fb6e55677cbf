/*
 * Network message carrying three strings: PlayFabId, AuthTicket and MatchMakedTicket. Deserialize
 * reads them in the same order Serialize writes them, and both ends must keep that order in step.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class AuthTicketMessage : MessageBase
    {
        public string PlayFabId;
        public string AuthTicket;
        public string MatchMakedTicket;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PlayFabId);
            writer.Write(AuthTicket);
            writer.Write(MatchMakedTicket);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PlayFabId = reader.ReadString();
            AuthTicket = reader.ReadString();
            MatchMakedTicket = reader.ReadString();
        }
    }
}
