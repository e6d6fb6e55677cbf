using System;
using Core.Matchmaking;
using JetBrains.Annotations;
using Shared.Core;
using Shared.UnityHelpers;
using UnityEngine;
using UnityEngine.Networking;

namespace Core
{
    /// <summary>
    /// Scene object that persists across loads and owns the client side of the game server link:
    /// it connects through the CustomNetworkManager on the same object, registers the handlers of
    /// the server's handshake messages and registers itself as Client.UnityNetworkController in
    /// Awake.
    /// </summary>
    public class UnityNetworkControllerClient : MonoBehaviour
    {
        private CustomNetworkManager customNetworkManager;

        public CustomNetworkManager CustomNetworkManager => customNetworkManager;
        public ConnectionControllerClient ConnectionControllerClient { get; private set; }
        public ReconnectManager ReconnectManager { get; private set; }

        /// <summary>
        /// Team of the party owner when joining a party member's lobby; null outside a party.
        /// </summary>
        public Team? PartyOwnerTeam { get; set; }

        public bool IsConnected => customNetworkManager != null && customNetworkManager.IsClientConnected();

        public event Action OnConnected;
        public event Action OnDisconnected;
        public event Action OnAuthenticate;

        [UsedImplicitly]
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);

            customNetworkManager = GetComponent<CustomNetworkManager>();
            customNetworkManager.OnStartNetworkClient += RegisterHandlers;

            ConnectionControllerClient = new ConnectionControllerClient(customNetworkManager);
            ConnectionControllerClient.OnConnected += () => OnConnected?.Invoke();
            ConnectionControllerClient.OnDisconnected += () => OnDisconnected?.Invoke();
            ReconnectManager = new ReconnectManager();

            // Set last: the assignment builds the matchmaking controller, which subscribes to
            // OnConnected.
            Client.UnityNetworkController = this;
        }

        public void ConnectToServer(string host, int port, string lobbyId)
        {
            ConnectionControllerClient.ConnectToServer(host, port, lobbyId);
        }

        /// <summary>
        /// Drops the link; with clearReconnectData the client does not try to reconnect.
        /// </summary>
        public void DisconnectFromServer(bool clearReconnectData)
        {
            Debug.LogConnection($" Disconnect from server. Clear reconnect data: {clearReconnectData}");

            if (clearReconnectData)
            {
                ConnectionControllerClient.ClearRecconectData();
            }

            PartyOwnerTeam = null;
            ConnectionControllerClient.DisconnectCompletely();
        }

        /// <summary>
        /// The player left the game: the match is not rejoined on the next start.
        /// </summary>
        public void DisconnectFromServerByUser()
        {
            PlayerPrefs.SetInt("NeedToRecconect", 0);
            DisconnectFromServer(true);
        }

        public void SendMessageToServer(short msgType, MessageBase message)
        {
            if (!IsConnected)
            {
                Debug.LogErrorNetworkMessage($"Can't send message {msgType}: not connected");
                return;
            }

            customNetworkManager.client.Send(msgType, message);
        }

        /// <summary>
        /// Tells the server that the game scene has loaded on this client.
        /// </summary>
        public void UserLoaded()
        {
            SendMessageToServer(GameServerMsgTypes.OnPlayerLoaded, new PlayerPlayFabMessage
            {
                PlayFabId = SharedSingletons.GameTypeHandler.CurrentGame.GetConnectedPlayerPlayFabId()
            });
            Debug.LogNetworkMessage("Send OnPlayerLoaded");
        }

        /// <summary>
        /// Answers the server's reconnect request once the scene is ready on this client.
        /// </summary>
        public void SendSceneReady(NetworkConnection conn)
        {
            conn.Send(GameServerMsgTypes.OnCustomSceneReady, new EmptyMessage());
            Debug.LogNetworkMessage("Send OnCustomSceneReady");
        }

        private void RegisterHandlers(NetworkClient client)
        {
            client.RegisterHandler(GameServerMsgTypes.OnCustomConnected, OnCustomConnectedHandler);
            client.RegisterHandler(GameServerMsgTypes.OnAuthenticated, OnAuthenticatedHandler);
            client.RegisterHandler(GameServerMsgTypes.OnMatchmaked, OnMatchmakedHandler);
            client.RegisterHandler(GameServerMsgTypes.OnWaitMatchmake, OnWaitMatchmakeHandler);
            client.RegisterHandler(GameServerMsgTypes.OnReconnectSceneReady, OnReconnectSceneReadyHandler);
            client.RegisterHandler(GameServerMsgTypes.OnAllPlayersLoaded, OnAllPlayersLoadedHandler);
            client.RegisterHandler(GameServerMsgTypes.ForceDisconnectFromGame, OnForceDisconnectHandler);
            client.RegisterHandler(GameServerMsgTypes.OnServerEvent, SharedSingletons.ServerEventsController.HandleServerEventMessage);
        }

        private void OnCustomConnectedHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnCustomConnected");
            SharedSingletons.GameTypeHandler.CurrentGame.SendAuthenticateConnection();
        }

        private void OnAuthenticatedHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnAuthenticated");
            OnAuthenticate?.Invoke();

            // A reconnect into a running match waits for the server's reconnect message instead.
            if (Client.StatusManager.IsInGameState()) return;

            Client.StatusManager.SetStatus(ClientStatusType.StateMatchmaking);
            MatchmakingMessageHelper.SendMatchmakeMessage();
        }

        private void OnMatchmakedHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnMatchmaked");
            Client.MatchmakingController.AbortMatchmaking(MatchmakingControllerClient.MatchmakingResult.Matched, false);
            SharedSingletons.GameTypeHandler.CurrentGame.OnMatchmaked(networkMessage);
        }

        private void OnWaitMatchmakeHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnWaitMatchmake");
        }

        private void OnReconnectSceneReadyHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnReconnectSceneReady");
            SharedSingletons.GameTypeHandler.CurrentGame.OnReconnectSceneReady(networkMessage);
        }

        private void OnAllPlayersLoadedHandler(NetworkMessage networkMessage)
        {
            Debug.LogNetworkMessage("Recieved OnAllPlayersLoaded");
            Client.StatusManager.SetStatus(ClientStatusType.StateGameStarted);
        }

        private void OnForceDisconnectHandler(NetworkMessage networkMessage)
        {
            Debug.LogErrorNetworkMessage("Recieved ForceDisconnectFromGame");
            DisconnectFromServer(true);
        }
    }
}
