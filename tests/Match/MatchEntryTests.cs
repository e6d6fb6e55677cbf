using Assets.Scripts.MatchGameRoom;
using Core;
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
    /// Match entry: the search for a game through PlayFab, and the join handshake
    /// with the game-server stand-in, through the client's own matchmaking and connection classes.
    /// </summary>
    public class MatchEntryTests
    {
        /// <summary>
        /// The lobby's play button warns of a hero with no weapons; the search finds the game
        /// that the back end lists, and one that finds no free place goes on until it is aborted.
        /// </summary>
        [Fact]
        public void ThePlayButtonFindsTheListedGameAndAbortStopsTheSearch()
        {
            TestWorld.Reset();
            SignedInMenu();
            // A player past the intro and the first battle takes a hero; the lobby opens.
            TestWorld.Lobby();
            // The new hero has no weapons yet: the play button warns before it searches.
            var matchButton = TestWorld.Widget<Button>(MatchButtonController.Instance, "matchButton");
            matchButton.onClick.Invoke();
            FrameLoop.Run(2);
            var warning = Assert.Single(Object.FindObjectsOfType<NotificationViewHandler>());
            Assert.Null(Client.MatchmakingController.MatchmakingData.ServerData);

            // Confirmed, the hero is equipped and the search starts; the listed game has no free
            // place in either team, so the search keeps looking until it is aborted.
            FreePlaces(0);
            warning.OnButtonYesPressed();
            FrameLoop.Run(60);
            Assert.True(EquipmentManager.IsCharacterHasEquipment(PlayFabEquipmentCtrl.SelectedCharacter));
            Assert.True(MatchingUIController.MatchingInfoPanel.gameObject.activeSelf);
            Client.MatchmakingController.AbortMatchmaking(MatchmakingControllerClient.MatchmakingResult.Left, false);
            FreePlaces(5);
            FrameLoop.Run(1500);
            Assert.Null(Client.MatchmakingController.MatchmakingData.ServerData);
            Assert.False(Client.UnityNetworkController.IsConnected);

            // The hero's saved loadout lacks abilities and slots: confirmed, it is filled and the
            // search finds the game.
            matchButton.onClick.Invoke();
            FrameLoop.Run(2);
            Assert.Single(Object.FindObjectsOfType<NotificationViewHandler>()).OnButtonYesPressed();
            FrameLoop.Run(10);

            var server = Client.MatchmakingController.MatchmakingData.ServerData;
            Assert.Equal(LocalGameServer.LobbyId, server.LobbyId);
            Assert.Equal(LocalGameServer.Address, server.Host);
            Assert.Equal(LocalGameServer.Port, server.Port);
            Assert.Contains(LocalGameServer.LobbyId, Client.MatchmakingController.LastLobbyIds);
        }

        /// <summary>
        /// A link that fails to open is dropped; the player, master of his own room in the menu,
        /// searches again, and the game the back end lists takes him through the handshake.
        /// </summary>
        [Fact]
        public void AFailedLinkRestartsTheSearchThatGetsThroughTheHandshake()
        {
            TestWorld.Reset();
            SignedInMenu();
            var disconnects = 0;
            Client.UnityNetworkController.OnDisconnected += () => disconnects++;

            // No game server listens yet.
            Client.MatchmakingController.ConnectToGameServer(ServerData());
            FrameLoop.Run(30);

            Assert.Equal(1, disconnects);
            Assert.True(Client.UnityNetworkController.IsConnected);
            Assert.Equal(ClientStatusType.StateGameStarted, Client.StatusManager.Status);
            Assert.Equal(MatchType.WaterDefence, Client.MatchmakingController.MatchmakingData.ServerData.MatchType);
        }

        /// <summary>A link dropped during the match is opened again once, and the game goes on.</summary>
        [Fact]
        public void ADroppedLinkReconnectsIntoTheStartedGame()
        {
            TestWorld.Reset();
            SignedInMenu();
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
        /// The start signed in to the menu, where the player's own room has come up.
        /// </summary>
        internal static void SignedInMenu()
        {
            global::Start.Program.Run(60);
            // As in a new process: no games cached yet and no match status.
            Client.CachedGamesHandler.CachedServers.Clear();
            Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);
            FrameLoop.Run(5);
        }
    }
}
