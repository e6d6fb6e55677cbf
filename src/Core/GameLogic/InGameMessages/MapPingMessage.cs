/*
 * Minimap ping message that sends two bytes after the type byte, the ping index and then the owner
 * team. On arrival it shows the ping at that index.
 */
using Core.MinimapPing;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public class MapPingMessage : InGameMessage
    {
        private byte mapBlinkIndex;
        private Team ownerTeam;

        public override MessageType Type
        {
            get { return MessageType.MapPingMessage; }
        }

        public void Initialize(byte index, Team team)
        {
            mapBlinkIndex = index;
            ownerTeam = team;
        }

        protected override void SerializeData(NetworkWriter writer)
        {
            writer.Write(mapBlinkIndex);
            // The team is cast to one byte, so its values must fit in 0 to 255.
            writer.Write((byte)ownerTeam);
        }

        protected override void DeserializeData(NetworkReader reader)
        {
            mapBlinkIndex = reader.ReadByte();
            ownerTeam = (Team)reader.ReadByte();
        }

        protected override void SelfLogic()
        {
            MinimapPingController.ShowPing(mapBlinkIndex);
        }
    }
}
