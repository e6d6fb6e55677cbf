// Stand-in for the dedicated game server (not in this tree): answers the client's join handshake over the in-process transport; plays no match.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace GameServerStandIn
{
    /// <summary>
    /// Listens on Address:Port of the networking stand-in's in-process transport and walks each
    /// client through the join handshake of Shared.Core.GameServerMsgTypes, answering from what
    /// the client sent: connect (100) -> 101, authenticate (200) -> 201, matchmake (300) -> the
    /// users models event (901), ready-to-load (400) -> matchmade (301), loaded (500) -> all
    /// loaded (501); scene-ready (109) is taken; time sync (1000) is echoed with the server time.
    /// A client that says it is in a game the server does not know is kicked (ServerNotInGame); one
    /// returning to its match gets reconnect-scene-ready (307), and all loaded once it had loaded.
    /// It reads and writes the message fields in the order the client's message classes do.
    /// </summary>
    public static partial class LocalGameServer
    {
        public static string Address = "127.0.0.1";
        public static int Port = 7777;

        private const short OnCustomServerConnect = 100;
        private const short OnCustomConnected = 101;
        private const short OnCustomSceneReady = 109;
        private const short Authenticate = 200;
        private const short OnAuthenticated = 201;
        private const short Matchmake = 300;
        private const short OnMatchmaked = 301;
        private const short OnReconnectSceneReady = 307;
        private const short OnPlayerReadyToLoad = 400;
        private const short OnPlayerLoaded = 500;
        private const short OnAllPlayersLoaded = 501;
        private const short OnServerEvent = 901;
        private const short OnTimeSynch = 1000;

        private const byte EventPlayerKicked = 3;
        private const byte EventTransferUsersModels = 4;
        private const byte KickWrongConnectMessage = 20;
        private const byte KickServerNotInGame = 10;

        private const byte TeamNotSet = 0;
        private const byte Team0 = 1;
        private const byte Team1 = 2;

        private static readonly Dictionary<NetworkConnection, Player> players = new Dictionary<NetworkConnection, Player>();
        private static readonly Dictionary<string, Player> matchedPlayers = new Dictionary<string, Player>();
        private static short nextUserId = 1;

        public static bool IsRunning
        {
            get { return NetworkServer.active; }
        }

        /// <summary>
        /// Starts listening on Address:Port; does nothing when already running.
        /// </summary>
        public static void Start()
        {
            if (NetworkServer.active)
            {
                return;
            }
            NetworkServer.RegisterHandler(MsgType.Connect, OnConnect);
            NetworkServer.RegisterHandler(MsgType.Disconnect, OnDisconnect);
            NetworkServer.RegisterHandler(OnCustomServerConnect, OnServerConnect);
            NetworkServer.RegisterHandler(Authenticate, OnAuthenticate);
            NetworkServer.RegisterHandler(Matchmake, OnMatchmake);
            NetworkServer.RegisterHandler(OnPlayerReadyToLoad, OnReadyToLoad);
            NetworkServer.RegisterHandler(OnPlayerLoaded, OnLoaded);
            NetworkServer.RegisterHandler(OnCustomSceneReady, OnSceneReady);
            NetworkServer.RegisterHandler(OnTimeSynch, OnTimeSync);
            if (!NetworkServer.Listen(Address, Port))
            {
                NetworkServer.Shutdown();
                return;
            }
            Debug.Log("[GameServer stand-in] listening on " + Address + ":" + Port);
        }

        /// <summary>
        /// Stops listening and drops every client; forgets the players.
        /// </summary>
        public static void Stop()
        {
            NetworkServer.Shutdown();
            players.Clear();
            matchedPlayers.Clear();
            nextUserId = 1;
        }

        private static void OnConnect(NetworkMessage netMsg)
        {
            players[netMsg.conn] = new Player();
        }

        private static void OnDisconnect(NetworkMessage netMsg)
        {
            players.Remove(netMsg.conn);
        }

        private static Player PlayerOf(NetworkConnection conn)
        {
            Player player;
            if (!players.TryGetValue(conn, out player))
            {
                player = new Player();
                players[conn] = player;
            }
            return player;
        }

        /// <summary>
        /// ServerConnectMessage: PartyOwnerPlayFabId, PlayfabId, (int)PartyOwnerTeam, packed MaxLevel,
        /// packed MaxRank, Team1Players, Team2Players (UInt16 count + strings), PlayWithBots,
        /// (int)SelectedMatchType, IsInGame, SelectedCharacter.
        /// </summary>
        private static void OnServerConnect(NetworkMessage netMsg)
        {
            NetworkReader reader = netMsg.reader;
            Player player = PlayerOf(netMsg.conn);
            reader.ReadString();
            player.PlayFabId = reader.ReadString();
            int partyOwnerTeam = reader.ReadInt32();
            reader.ReadPackedUInt32();
            player.Rank = (int)reader.ReadPackedUInt32();
            string[] team0Players = ReadStringArray(reader);
            string[] team1Players = ReadStringArray(reader);
            reader.ReadBoolean();
            reader.ReadInt32();
            player.IsInGame = reader.ReadBoolean();
            player.SelectedCharacter = reader.ReadString();

            if (string.IsNullOrEmpty(player.PlayFabId))
            {
                Kick(netMsg.conn, KickWrongConnectMessage);
                return;
            }

            player.Team = TeamOf(player.PlayFabId, partyOwnerTeam, team0Players, team1Players);
            player.Connected = true;
            netMsg.conn.Send(OnCustomConnected, new Empty());
        }

        /// <summary>
        /// AuthTicketMessage: PlayFabId, AuthTicket, MatchMakedTicket. A client returning to a match
        /// this server made gets OnReconnectSceneReady after OnAuthenticated; one that had loaded
        /// the match is back in the started game, so OnAllPlayersLoaded follows.
        /// </summary>
        private static void OnAuthenticate(NetworkMessage netMsg)
        {
            Player player = PlayerOf(netMsg.conn);
            string playFabId = netMsg.reader.ReadString();
            if (!player.Connected || playFabId != player.PlayFabId)
            {
                Kick(netMsg.conn, KickWrongConnectMessage);
                return;
            }
            netMsg.conn.Send(OnAuthenticated, new Empty());

            if (player.IsInGame)
            {
                Player known;
                if (!matchedPlayers.TryGetValue(player.PlayFabId, out known))
                {
                    Kick(netMsg.conn, KickServerNotInGame);
                    return;
                }
                player.CopyMatch(known);
                matchedPlayers[player.PlayFabId] = player;
                netMsg.conn.Send(OnReconnectSceneReady, MatchmakingReply(player));
                if (player.Loaded)
                {
                    netMsg.conn.Send(OnAllPlayersLoaded, new Empty());
                }
            }
        }

        /// <summary>
        /// MatchmakingMessage: MatchType ("Random" when the client has none), userPlayfabId, userTeam.
        /// Answers with the users models
        /// (ServerEvent TransferUsersModels); OnMatchmaked follows the client's ready-to-load.
        /// </summary>
        private static void OnMatchmake(NetworkMessage netMsg)
        {
            Player player = PlayerOf(netMsg.conn);
            string matchType = netMsg.reader.ReadString();
            if (string.IsNullOrEmpty(matchType) || matchType == "Any" || matchType == "Random")
            {
                matchType = "WaterDefence";
            }
            player.MatchType = matchType;
            if (player.UserId == 0)
            {
                player.UserId = nextUserId++;
            }
            matchedPlayers[player.PlayFabId] = player;

            NetworkWriter users = new NetworkWriter();
            users.Write(player.UserId);
            users.Write(matchedPlayers.Count);
            foreach (Player user in matchedPlayers.Values)
            {
                WriteUserModel(users, user);
            }
            SendEvent(netMsg.conn, EventTransferUsersModels, users.ToArray());
        }

        /// <summary>
        /// PlayerPlayFabMessage: PlayFabId.
        /// </summary>
        private static void OnReadyToLoad(NetworkMessage netMsg)
        {
            Player player = PlayerOf(netMsg.conn);
            if (player.MatchType == null)
            {
                return;
            }
            netMsg.conn.Send(OnMatchmaked, MatchmakingReply(player));
        }

        /// <summary>
        /// PlayerPlayFabMessage: PlayFabId. The server waits for no one else, so all are loaded.
        /// </summary>
        private static void OnLoaded(NetworkMessage netMsg)
        {
            PlayerOf(netMsg.conn).Loaded = true;
            netMsg.conn.Send(OnAllPlayersLoaded, new Empty());
        }

        private static void OnSceneReady(NetworkMessage netMsg)
        {
            netMsg.conn.isReady = true;
        }

        /// <summary>
        /// OnTimeSynchMessage: double ClientTime, double ServerTime; the reply carries the
        /// client's time back with the server's.
        /// </summary>
        private static void OnTimeSync(NetworkMessage netMsg)
        {
            double clientTime = netMsg.reader.ReadDouble();
            netMsg.conn.Send(OnTimeSynch, new TimeSync(clientTime, Time.realtimeSinceStartupAsDouble));
        }

        private static void Kick(NetworkConnection conn, byte reason)
        {
            SendEvent(conn, EventPlayerKicked, new byte[] { 0, reason });
        }

        private static void SendEvent(NetworkConnection conn, byte eventType, byte[] data)
        {
            conn.Send(OnServerEvent, new ServerEvent(eventType, data));
        }

        private static byte TeamOf(string playFabId, int partyOwnerTeam, string[] team0Players, string[] team1Players)
        {
            if (System.Array.IndexOf(team0Players, playFabId) >= 0)
            {
                return partyOwnerTeam == TeamNotSet ? Team0 : (byte)partyOwnerTeam;
            }
            if (System.Array.IndexOf(team1Players, playFabId) >= 0)
            {
                return Team1;
            }
            return partyOwnerTeam == TeamNotSet ? Team0 : (byte)partyOwnerTeam;
        }

        private static MessageBase MatchmakingReply(Player player)
        {
            return new Strings(player.MatchType, player.PlayFabId, player.Team == Team1 ? "Team1" : "Team0");
        }

        /// <summary>
        /// InGameUserModel: Int16 id, Int32 rank, name, selected character, PlayFab id, is-bot,
        /// team byte, Int32 character count, then per character its key and InGameCharacterModel
        /// (name; equipment: four Int32-counted string lists, Int32-counted consumables and guns;
        /// upgrades: Int32-counted pairs). The player's one character is sent with empty
        /// equipment: the server has no profile to take it from.
        /// </summary>
        private static void WriteUserModel(NetworkWriter writer, Player player)
        {
            writer.Write(player.UserId);
            writer.Write(player.Rank);
            writer.Write(player.PlayFabId);
            writer.Write(player.SelectedCharacter);
            writer.Write(player.PlayFabId);
            writer.Write(false);
            writer.Write(player.Team);
            writer.Write(1);
            writer.Write(player.SelectedCharacter);
            writer.Write(player.SelectedCharacter);
            for (int list = 0; list < 4; list++)
            {
                writer.Write(0);
            }
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
        }

        private static string[] ReadStringArray(NetworkReader reader)
        {
            int length = reader.ReadUInt16();
            string[] value = new string[length];
            for (int i = 0; i < length; i++)
            {
                value[i] = reader.ReadString();
            }
            return value;
        }

        private class Player
        {
            public string PlayFabId;
            public string SelectedCharacter = "";
            public int Rank;
            public byte Team = Team0;
            public bool IsInGame;
            public bool Connected;
            public short UserId;
            public string MatchType;
            public bool Loaded;

            public void CopyMatch(Player other)
            {
                Loaded = other.Loaded;
                UserId = other.UserId;
                MatchType = other.MatchType;
                Team = other.Team;
            }
        }

        private class Empty : MessageBase
        {
        }

        private class Strings : MessageBase
        {
            private readonly string[] values;

            public Strings(params string[] values)
            {
                this.values = values;
            }

            public override void Serialize(NetworkWriter writer)
            {
                foreach (string value in values)
                {
                    writer.Write(value);
                }
            }
        }

        private class ServerEvent : MessageBase
        {
            private readonly byte eventType;
            private readonly byte[] data;

            public ServerEvent(byte eventType, byte[] data)
            {
                this.eventType = eventType;
                this.data = data;
            }

            public override void Serialize(NetworkWriter writer)
            {
                writer.WritePackedUInt32(eventType);
                writer.WriteBytesFull(data);
            }
        }

        private class TimeSync : MessageBase
        {
            private readonly double clientTime;
            private readonly double serverTime;

            public TimeSync(double clientTime, double serverTime)
            {
                this.clientTime = clientTime;
                this.serverTime = serverTime;
            }

            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(clientTime);
                writer.Write(serverTime);
            }
        }
    }
}
