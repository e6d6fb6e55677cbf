// Stand-in for the Unity engine (UnityEngine.Networking.NetworkServerSimple / NetworkServer): a listener on the in-process transport.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A server instance: listens on an address and port of the in-process transport, accepts
    /// connections and hands their messages to the handlers registered here. MsgType.Connect and
    /// MsgType.Disconnect are raised for each connection.
    /// </summary>
    public class NetworkServerSimple
    {
        private readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        private readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();

        public bool Listen(string ipAddress, int serverListenPort)
        {
            if (!LocalTransport.Listen(ipAddress, serverListenPort, this))
            {
                Debug.LogError("NetworkServerSimple.Listen: " + ipAddress + ":" + serverListenPort + " is already in use");
                return false;
            }
            return true;
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        /// <summary>
        /// Called by the transport when a client reaches this listener: makes the server's end of
        /// the link and raises MsgType.Connect on it.
        /// </summary>
        internal NetworkConnection Accept(NetworkConnection clientEnd, string clientAddress)
        {
            NetworkConnection serverEnd = new NetworkConnection(clientAddress, handlers)
            {
                connectionId = LocalTransport.NextConnectionId()
            };
            serverEnd.OnDropped = conn => connectionList.Remove(conn);
            NetworkConnection.Link(serverEnd, clientEnd);
            connectionList.Add(serverEnd);
            serverEnd.InvokeHandlerNoData(MsgType.Connect);
            return serverEnd;
        }

        /// <summary>
        /// Stops listening and closes every connection; the clients get MsgType.Disconnect.
        /// </summary>
        public void Stop()
        {
            LocalTransport.Unlisten(this);
            foreach (NetworkConnection conn in connectionList.ToArray())
            {
                conn.Disconnect();
            }
            connectionList.Clear();
        }
    }

    /// <summary>
    /// The engine's process-wide server. This process is only ever a client, so it is never
    /// active.
    /// </summary>
    public class NetworkServer
    {
        public static bool active
        {
            get { return false; }
        }
    }
}
