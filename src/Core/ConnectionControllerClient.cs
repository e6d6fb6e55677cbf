/*
 * Manages the client's link to a game server through a custom network manager. ConnectToServer
 * stores host, port and lobby as reconnect data and starts the client, and connect and disconnect
 * handlers are registered whenever the manager starts a network client. On a disconnect during a
 * match or while loading, one named coroutine keeps asking the matchmaking service whether the
 * lobby still exists and restarts the client when it does. Otherwise a room master in a menu
 * restarts matchmaking. Null reconnect data means "do not reconnect", and when no connection
 * remains the status goes back to undefined.
 */
using System;
using System.Collections;
using Assets.Scripts.MatchGameRoom;
using Core.Matchmaking;
using PlayFab;
using PlayFab.ClientModels;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
using UnityEngine.Networking;

namespace Core
{
    public class ConnectionControllerClient
    {
        /// <summary>
        /// Real-time seconds to wait after dropping the client and before each lobby check.
        /// </summary>
        private const float DELAY_BEFORE_RECONNECT = 1f;
        /// <summary>
        /// Real-time pause after each attempt before the loop checks again whether a reconnect is
        /// still needed.
        /// </summary>
        private const float AUTO_RECONECT_DELAYS = 4f;
        private readonly CustomNetworkManager customNetworkManager;
        private ReconnectData reconnectData;
        
        /// <summary>
        /// Throws if reconnect data is null, as before the first connect or after it has been
        /// cleared.
        /// </summary>
        public string LobbyId => reconnectData.LastLobbyId;
        public Action OnDisconnected { get; set; }
        public Action OnConnected { get; set; }

        public ConnectionControllerClient(CustomNetworkManager customNetworkManager)
        {
            this.customNetworkManager = customNetworkManager;
            // Handlers are attached to each new NetworkClient as it starts, so clients started
            // later by reconnect attempts get them as well.
            customNetworkManager.OnStartNetworkClient += OnStartClient;
        }
        
        public void ConnectToServer(string host, int port,string lobbyId)
        {
            // The current client is stopped before its connection settings are replaced.
            customNetworkManager.StopClient();
            
            Debug.LogConnection($" Start Connecting to host: {host} port: {port}");

            // Replaced before the client starts, so a later disconnect retries this host, port and
            // lobby.
            reconnectData = new ReconnectData()
            {
                LastHostIp = host,
                LastPort = port,
                LastLobbyId = lobbyId
            };
            
            customNetworkManager.SetupConnectionConfig(host, port);
            customNetworkManager.StartClient();
            
            Debug.LogConnection($" Network client created, waiting for connection on ServerHost: {host} port: {port}");
        }

        private void OnStartClient(NetworkClient client)
        {
            client.RegisterHandler(MsgType.Connect, OnConnectedHandler);
            client.RegisterHandler(MsgType.Disconnect, OnDisconnectHandler);
        }

        public void ClearRecconectData()
        {
            reconnectData = null;
        }

        private void OnConnectedHandler(NetworkMessage networkMessage)
        {
            MatchingUIController.StartPlayersCounting();

            Debug.LogConnection($" CONNECTED to: {networkMessage?.conn?.address}");
            OnConnected?.Invoke();
            MatchmakingMessageHelper.SendOnConnectedMessage();
        }

        private void OnDisconnectHandler(NetworkMessage netmorkMessage)
        {
            // Logged before any state changes, so the snapshot shows the status and reconnect data
            // as they were when the link dropped.
            Debug.LogErrorConnection(" DISCONECTED from unity server. info:\n" + LogConnectionStates());

            OnDisconnected?.Invoke();

            // The local client is disconnected before the code decides how to recover.
            customNetworkManager.client?.Disconnect();

            // In-match loss: the coroutine takes over, and the early return leaves the status
            // reset to the coroutine's end.
            if (InGameReconnectIsRequered())
            {
                // Runs under a fixed name, which DisconnectCompletely uses to stop it.
                SharedSingletons.CoroutinesController.StartSingletonCoroutine("ReconnectCoroutine", ReconnectCoroutine());
                return;
            }

            // Outside a match, only the room master in a menu restarts matchmaking; other clients
            // go straight to the status reset.
            if (!Client.StatusManager.IsInGameState() 
                && !Client.StatusManager.IsInFinishGameState()
                && MatchRoomController.IsMasterOfRoom
                && GameState.AnyMenuState())
            {
                Debug.LogConnection(" Reconnects - RESTART FIND GAMES");
                Client.MatchmakingController.TryRestartMatchmake();
            }
            
            UpdateClientStatus();
        }

        private IEnumerator ReconnectCoroutine()
        {
            Debug.LogConnection($" Start reconnect to: {reconnectData?.LastHostIp} {reconnectData?.LastPort} {reconnectData?.LastLobbyId}");

            yield return null;
            
            // Checked again after every cycle, so a live connection, cleared reconnect data or
            // leaving the match state ends the loop.
            while (InGameReconnectIsRequered())
            {
                // Disconnects any client left over from the previous attempt before waiting.
                customNetworkManager.client?.Disconnect();
                yield return new WaitForSecondsRealtime(DELAY_BEFORE_RECONNECT);
                yield return null;

                // Shared with the local callbacks below; the loop polls waitingForResult once per
                // frame until one of them runs.
                bool waitingForResult = true;
                bool canReconnect = false;
                
                void MatchmakeResultAction(MatchmakeResult matchmakeResult)
                {
                    waitingForResult = false;

                    // A null result or any status other than Complete means the lobby can't be
                    // rejoined.
                    if (matchmakeResult?.Status == null
                        || matchmakeResult.Status != MatchmakeStatus.Complete)
                    {
                        canReconnect = false;
                        Debug.LogErrorConnection($" Can't to reconnect to this lobby. he status: {matchmakeResult?.Status}");
                    }
                    else
                    {
                        canReconnect = true;
                        Debug.LogConnection(" Lobby is exist. continue reconnect.");
                    }
                }

                void ErrorAction(PlayFabError error)
                {
                    canReconnect = false;
                    waitingForResult = false;
                    Debug.LogErrorConnection($" Playfab error! Message {error.ErrorMessage}");
                }

                // Asks the matchmaking service about the saved lobby id.
                MatchmakeRequest matchmakeRequest = new MatchmakeRequest { LobbyId = reconnectData.LastLobbyId };
                
                PlayFabClientAPI.Matchmake(matchmakeRequest, MatchmakeResultAction, ErrorAction);
                while(waitingForResult) {
                    yield return null;
                }

                // Checked again because the state may have changed while the service reply was
                // pending.
                if (canReconnect && InGameReconnectIsRequered())
                {
                    Debug.LogConnection(" Reconnect connection: " + reconnectData?.LastHostIp + " " + reconnectData?.LastPort);
                    // Points the manager back at the saved host and port before the client
                    // restarts.
                    customNetworkManager.networkAddress = reconnectData.LastHostIp;
                    customNetworkManager.networkPort = reconnectData.LastPort;
                    customNetworkManager.StartClient();
                }

                // Waits even after a restart, giving the new connection time before the loop
                // condition is evaluated.
                yield return new WaitForSecondsRealtime(AUTO_RECONECT_DELAYS);
            }

            Debug.LogConnection(" End reconnect to: " + reconnectData?.LastHostIp + " " + reconnectData?.LastPort);
            // Resets the status only if the loop ended with no live connection.
            UpdateClientStatus();
        }

        /// <summary>
        /// Stops the named reconnect coroutine and then disconnects; reconnect data is kept unless
        /// ClearRecconectData is also called.
        /// </summary>
        public void DisconnectCompletely()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine("ReconnectCoroutine");
            customNetworkManager.client?.Disconnect();
        }
        
        /// <summary>
        /// Null reconnect data always returns false, which is how ClearRecconectData and
        /// UpdateClientStatus end reconnection.
        /// </summary>
        private bool InGameReconnectIsRequered()
        {
            // While loading, a reconnect counts as required whenever the connection is down and
            // reconnect data exists.
            if (Client.StatusManager.IsLoadingState())
                return reconnectData != null && customNetworkManager.IsClientConnected() == false;

            return reconnectData != null
                   && customNetworkManager.IsClientConnected()==false 
                   && Client.StatusManager.IsInGameState()
                   && !Client.StatusManager.IsInFinishGameState()
                   && (GameState.AnyIngameState() || GameState.activeState == GameState.State.LoadingScene);
        }
        
        private void UpdateClientStatus()
        {
            // A live connection, e.g. after a successful reconnect, leaves both the reconnect data
            // and the status unchanged.
            if (customNetworkManager.IsClientConnected() == false)
            {
                reconnectData = null;
                Client.StatusManager.SetStatus(ClientStatusType.StateUndefined);
            }
        }

        private string LogConnectionStates()
        {
            string log = string.Empty;
            log += ("Client.StatusManager.Status: " + Client.StatusManager.Status);
            log += ("\nnetworkClient.isConnected: " + customNetworkManager?.client?.isConnected);
            log += ("\nGameState.activeState: " + GameState.activeState);
            log += ("\nreconnectData: " + reconnectData?.LastHostIp + " " + reconnectData?.LastPort);
            return log;
        }
        
        /// <summary>
        /// Target of the last ConnectToServer call, reused by every reconnect attempt.
        /// </summary>
        private class ReconnectData
        {
            public string LastHostIp;
            public int LastPort;
            public string LastLobbyId;
        }
    }
}
