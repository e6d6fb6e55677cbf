using System.Reflection;
using Assets.Scripts.MatchGameRoom;
using Assets.Scripts.RensaNor.Loading;
using Core;
using Core.GameType;
using Core.Matchmaking;
using GameServerStandIn;
using SolleTia.BackEnd;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// Match entry (jobs E1, E2): the search for a game through PlayFab, and the join handshake
    /// with the game-server stand-in, through the client's own matchmaking and connection classes.
    /// </summary>
    public class MatchEntryTests
    {
        [Fact]
        public void MatchmakingFindsTheListedGameAndAbortStopsTheSearch()
        {
            TestWorld.Reset();
            SignedInMenu();
            // The listed game has no free place in either team, so the search keeps looking.
            FreePlaces(0);
            Client.MatchmakingController.StartMatchmake();
            FrameLoop.Run(60);
            Client.MatchmakingController.AbortMatchmaking(MatchmakingControllerClient.MatchmakingResult.Left, false);
            FreePlaces(5);
            FrameLoop.Run(1500);
            Assert.Null(Client.MatchmakingController.MatchmakingData.ServerData);
            Assert.False(Client.UnityNetworkController.IsConnected);

            Client.MatchmakingController.StartMatchmake();
            FrameLoop.Run(5);

            var server = Client.MatchmakingController.MatchmakingData.ServerData;
            Assert.Equal(LocalGameServer.LobbyId, server.LobbyId);
            Assert.Equal(LocalGameServer.Address, server.Host);
            Assert.Equal(LocalGameServer.Port, server.Port);
            Assert.Contains(LocalGameServer.LobbyId, Client.MatchmakingController.LastLobbyIds);
        }

        [Fact]
        public void ClientGetsThroughTheHandshakeOrFailsWithNoServer()
        {
            TestWorld.Reset();
            SignedInMenu();
            var disconnects = 0;
            Client.UnityNetworkController.OnDisconnected += () => disconnects++;

            Client.MatchmakingController.ConnectToGameServer(ServerData());
            FrameLoop.Run(30);
            Assert.Equal(1, disconnects);
            Assert.False(Client.UnityNetworkController.IsConnected);
            Assert.Equal(ClientStatusType.StateUndefined, Client.StatusManager.Status);

            LocalGameServer.Start();
            Client.MatchmakingController.ConnectToGameServer(ServerData());
            FrameLoop.Run(30);
            Assert.True(Client.UnityNetworkController.IsConnected);
            Assert.Equal(ClientStatusType.StateGameStarted, Client.StatusManager.Status);
            Assert.Equal(MatchType.WaterDefence, Client.MatchmakingController.MatchmakingData.ServerData.MatchType);
        }

        /// <summary>E2: a link dropped during the match is opened again once, and the game goes on.</summary>
        [Fact]
        public void ADroppedLinkReconnectsIntoTheStartedGame()
        {
            TestWorld.Reset();
            SignedInMenu();
            // The player leads his own group: a member's abort would go to the menu's match button,
            // which the match scene does not hold.
            MatchRoomController.CreateRoom(MatchRoom.ChangeOwnerIdToGroupName(PlayFabCtrl.PlayFabId), 4, false, PlayFabCtrl.PlayFabId);
            LocalGameServer.Start();
            Client.MatchmakingController.ConnectToGameServer(ServerData());
            FrameLoop.Run(30);
            Assert.Equal(ClientStatusType.StateGameStarted, Client.StatusManager.Status);
            var connects = 0;
            Client.UnityNetworkController.OnConnected += () => connects++;

            // The link drops.
            foreach (var connection in System.Linq.Enumerable.ToArray(NetworkServer.connections))
            {
                connection.Disconnect();
            }
            FrameLoop.Run(600);

            Assert.Equal(1, connects);
            Assert.True(Client.UnityNetworkController.IsConnected);
            Assert.Equal(ClientStatusType.StateGameStarted, Client.StatusManager.Status);
        }

        private static ServerData ServerData()
        {
            return new ServerData { Host = LocalGameServer.Address, Port = LocalGameServer.Port, LobbyId = LocalGameServer.LobbyId };
        }

        /// <summary>
        /// The places the game server has in each team, all free while no one is in it.
        /// </summary>
        private static void FreePlaces(int places)
        {
            LocalGameServer.TeamSize = places;
        }

        /// <summary>
        /// The start signed in to the menu, with what the scene files hold beyond the start's
        /// roots: the matchmade game type of the session, the matching panel's text setter and the
        /// fade controller's images; and the player's own room, as the group code joins it.
        /// </summary>
        internal static void SignedInMenu()
        {
            global::Start.Program.Run(60);
            Client.PlayFabSessionController.GameType = GameTypes.MatchMakedGame;
            // As in a new process: no games cached yet, no match status, and the game type is picked on first use.
            Client.CachedGamesHandler.CachedServers.Clear();
            Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);
            typeof(GameTypeHandler).GetField("currentGame", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(SharedSingletons.GameTypeHandler, null);
            var infoSetter = new GameObject("MatchingPanelInfoSetter").AddComponent<MatchingPanelInfoSetter>();
            TestWorld.Set(infoSetter, "infoText", new GameObject("Info").AddComponent<Text>());
            TestWorld.Set(infoSetter, "dotsText", new GameObject("Dots").AddComponent<Text>());
            TestWorld.Set(MatchingUIController.MatchingInfoPanel, "matchingPanelInfoSetter", infoSetter);
            typeof(global::Start.Program).GetMethod("CreateWidgets", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { Object.FindObjectOfType<FadeController>() });
            PhotonNet.JoinOrCreateRoom(GroupNetCtrl.GroupRoom, 2, false);
            FrameLoop.Run(5);
        }
    }
}
