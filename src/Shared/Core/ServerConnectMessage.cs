/*
 * Network message describing a connecting player and their party. It carries ids, the party
 * owner's team, MaxLevel and MaxRank, both team rosters, bot and match-type choices, in-game state
 * and the selected character. Serialize and Deserialize walk the fields in one fixed order, so
 * adding or reordering a field means changing both methods together. GetDebugString builds a
 * one-line summary.
 */
using Core;
using Core.Matchmaking;
using UnityEngine.Networking;

namespace Shared.Core
{
    public class ServerConnectMessage : MessageBase
    {
        public string PartyOwnerPlayFabId;
        public string PlayfabId;
        public Team PartyOwnerTeam;
        public int MaxLevel;
        public int MaxRank;
        public string[] Team1Players;
        public string[] Team2Players;
        public bool PlayWithBots;
        /// <summary>
        /// Defaults to MatchType.Any until Deserialize overwrites it with the value read from the
        /// wire.
        /// </summary>
        public MatchType SelectedMatchType = MatchType.Any;
        public bool IsInGame;
        public string SelectedCharacter;

        /// <summary>
        /// Prints roster sizes rather than names; a null roster prints an empty count because of
        /// the ?. operator.
        /// </summary>
        public string GetDebugString()
        {
            return $"PartyOwnerPlayFabId: {PartyOwnerPlayFabId}" +
                   $" PlayfabId: {PlayfabId}" +
                   $" PartyOwnerTeam: {PartyOwnerTeam}" +
                   $" MaxLevel: {MaxLevel}" +
                   $" MaxRank: {MaxRank}" +
                   $" Team 1 count: {Team1Players?.Length}" +
                   $" Team 2 count: {Team2Players?.Length}" +
                   $" PlayWithBots: {PlayWithBots}" +
                   $" SelectedMatchType: {SelectedMatchType}" +
                   $" IsInGame: {IsInGame}";
        }
        
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(PartyOwnerPlayFabId);
            writer.Write(PlayfabId);
            // Enums travel as plain Int32 values, so their numeric values must match on both ends.
            writer.Write((int)PartyOwnerTeam);
            // Level and rank are cast to uint for packed encoding and cast back on read. The cast
            // keeps the bit pattern, so values round-trip, though negative values become large
            // unsigned ones and use more bytes.
            writer.WritePackedUInt32((uint)MaxLevel);
            writer.WritePackedUInt32((uint)MaxRank);
            // Roster arrays go through the generated string-array writers, matched by the
            // generated readers in Deserialize.
            Unity.GeneratedNetworkCode._WriteArrayString_None(writer, this.Team1Players);
            Unity.GeneratedNetworkCode._WriteArrayString_None(writer, this.Team2Players);
            writer.Write(PlayWithBots);
            writer.Write((int)SelectedMatchType);
            writer.Write(IsInGame);
            writer.Write(SelectedCharacter);
        }

        public override void Deserialize(NetworkReader reader)
        {
            PartyOwnerPlayFabId = reader.ReadString();
            PlayfabId = reader.ReadString();
            PartyOwnerTeam = (Team)reader.ReadInt32();
            MaxLevel = (int) reader.ReadPackedUInt32();
            MaxRank = (int) reader.ReadPackedUInt32();
            Team1Players = Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
            Team2Players = Unity.GeneratedNetworkCode._ReadArrayString_None(reader);
            PlayWithBots = reader.ReadBoolean();
            SelectedMatchType = (MatchType) reader.ReadInt32();
            IsInGame = reader.ReadBoolean();
            SelectedCharacter = reader.ReadString();
        }
    }
}
