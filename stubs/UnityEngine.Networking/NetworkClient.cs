// Stand-in for the Unity engine (UnityEngine.Networking.NetworkClient): a client of the in-process transport.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Connects to a listener of the in-process transport, with the client scene's handlers of
    /// the server's object messages registered. The attempt is made on the next frame:
    /// on success the MsgType.Connect handler runs; where nothing listens the MsgType.Error handler
    /// gets NetworkError.Timeout and then the MsgType.Disconnect handler runs.
    /// </summary>
    public class NetworkClient
    {
        private static bool isActive;

        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private NetworkConnection link;
        private bool shutDown;

        public static bool active
        {
            get { return isActive; }
        }

        public NetworkClient()
        {
            isActive = true;
        }

        public bool isConnected
        {
            get { return link != null && link.isConnected; }
        }

        public string serverIp { get; private set; }

        public int serverPort { get; private set; }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void Connect(string serverIp, int serverPort)
        {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            ClientScene.RegisterSystemHandlers(this);
            NetworkConnection clientEnd = new NetworkConnection(serverIp, handlers)
            {
                connectionId = LocalTransport.NextConnectionId()
            };
            link = clientEnd;
            LocalTransport.Enqueue(() => TryConnect(clientEnd));
        }

        private void TryConnect(NetworkConnection clientEnd)
        {
            if (shutDown || link != clientEnd)
            {
                return;
            }
            NetworkServerSimple server = LocalTransport.Find(serverIp, serverPort);
            if (server == null)
            {
                Debug.LogError("UNet Client Disconnect Error: " + NetworkError.Timeout);
                if (handlers.ContainsKey(MsgType.Error))
                {
                    NetworkWriter writer = new NetworkWriter();
                    writer.Write((int)NetworkError.Timeout);
                    clientEnd.InvokeHandler(MsgType.Error, new NetworkReader(writer), 0);
                }
                clientEnd.InvokeHandlerNoData(MsgType.Disconnect);
                return;
            }
            server.Accept(clientEnd, "127.0.0.1");
            clientEnd.InvokeHandlerNoData(MsgType.Connect);
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        public bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            if (!isConnected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return link.SendByChannel(msgType, msg, channelId);
        }

        /// <summary>
        /// Closes the link from this side; no Disconnect handler runs here, the server gets one.
        /// </summary>
        public void Disconnect()
        {
            if (link != null)
            {
                link.Disconnect();
                link = null;
            }
        }

        public void Shutdown()
        {
            Disconnect();
            shutDown = true;
        }

        /// <summary>
        /// The in-process link has no delay.
        /// </summary>
        public int GetRTT()
        {
            return 0;
        }
    }
}
