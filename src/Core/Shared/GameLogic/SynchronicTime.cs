/*
 * Estimates ping and clock offset between client and server by exchanging OnTimeSynch messages and
 * passing the results to SynhStatic. Start hooks client creation and connection, and runs each
 * handler at once if that step has already happened. On connect, base time is reset, a first ping
 * is sent and the timers are built. Update then pings on the 0.5 timer until SynhStatic reports
 * synchronization complete, after which it uses the 1 timer. It also ticks SynhStatic every frame.
 */
using Core.Shared.GameLogic.Aspects.Util;
using Shared;
using Shared.Core;
using UnityEngine;
using UnityEngine.Networking;
using static Core.Client;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic
{
    public class SynchronicTime : MonoBehaviour
    {
        private UpdateTimeout synhOffsetTimeUpdater;
        private UpdateTimeout refreshPingUpdater;

        protected void Start()
        {
            UnityNetworkController.CustomNetworkManager.OnStartNetworkClient += OnStartClient;
            if (UnityNetworkController.CustomNetworkManager.client != null)
            {
                OnStartClient(UnityNetworkController.CustomNetworkManager.client);
            }

            UnityNetworkController.OnConnected += OnConnect;
            if (UnityNetworkController.IsConnected)
            {
                OnConnect();
            }
        }

        protected void OnStartClient(NetworkClient newClient)
        {
            // The handler is registered per client, so every new client from OnStartNetworkClient
            // gets it.
            newClient.RegisterHandler(GameServerMsgTypes.OnTimeSynch, OnReceiveSyncTime);
        }

        protected void OnConnect()
        {
            SynhStatic.InitBaseTime();
            SendPingToServer();

            synhOffsetTimeUpdater = new UpdateTimeout(0.5f);
            synhOffsetTimeUpdater.End();
            refreshPingUpdater = new UpdateTimeout(1f);
        }

        protected void SendPingToServer()
        {
            var msg = new OnTimeSynchMessage();
            msg.ClientTime = UnityEngine.Network.time;
            UnityNetworkController.SendMessageToServer(GameServerMsgTypes.OnTimeSynch, msg);
        }

        protected void Update()
        {
            // Returning while disconnected keeps Update away from the timers, which exist only
            // after OnConnect.
            if (!UnityNetworkController.IsConnected) return;

            if (!SynhStatic.TimeSynhronisedComplete)
            {
                if (synhOffsetTimeUpdater.CheckAndReset())
                {
                    SendPingToServer();
                }
            }
            else
            {
                if (refreshPingUpdater.CheckAndReset())
                {
                    SendPingToServer();
                }
            }

            SynhStatic.Update();
        }

        private void OnReceiveSyncTime(NetworkMessage msg)
        {
            var nmsg = msg.ReadMessage<OnTimeSynchMessage>();
            // Half the round trip: sent at 10.0 and received at 10.4 gives a ping of 0.2.
            var clientPing = (UnityEngine.Network.time - nmsg.ClientTime) / 2;

            // Warns when the one-way ping exceeds half the sync interval, 0.25; e.g. 0.3 is logged
            // but still used.
            if (synhOffsetTimeUpdater.Timeout / 2 < System.Math.Abs(clientPing))
            {
                Debug.Log(string.Format("TOO LARGE ping {0}", (float) clientPing));
            }

            SynhStatic.PutClientPingValue(clientPing);
            // Offset is server time minus client time at the moment the server stamped it:
            // ServerTime 105.0, ClientTime 10.0 and ping 0.2 give 94.8.
            SynhStatic.PutClientTimeOffsetValue(nmsg.ServerTime - (nmsg.ClientTime + clientPing));
        }
    }
}
