using System.Reflection;
using Assets.Scripts.RensaNor.Loading;
using Core;
using Core.GameType;
using Core.Matchmaking;
using GameServerStandIn;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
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
            // As in a new process: no games cached yet, and the game type is picked on first use.
            Client.CachedGamesHandler.CachedServers.Clear();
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
