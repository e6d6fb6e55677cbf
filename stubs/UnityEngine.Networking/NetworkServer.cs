// Stand-in for the Unity engine (UnityEngine.Networking.NetworkServerSimple / NetworkServer): a listener on the in-process transport.
using System.Collections.Generic;
using System.Collections.ObjectModel;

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

        public ReadOnlyCollection<NetworkConnection> connections
        {
            get { return connectionList.AsReadOnly(); }
        }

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
    /// The engine's process-wide server: active while it listens in this process (the game-server
    /// stand-in, or a test's server). It sends the object messages that the client scene reads.
    /// </summary>
    public class NetworkServer
    {
        private static NetworkServerSimple server;
        private static bool listening;

        public static bool active
        {
            get { return listening; }
        }

        public static ReadOnlyCollection<NetworkConnection> connections
        {
            get { return (server ?? new NetworkServerSimple()).connections; }
        }

        public static bool Listen(string ipAddress, int serverPort)
        {
            NetworkServerSimple listener = server ?? new NetworkServerSimple();
            if (!listener.Listen(ipAddress, serverPort))
            {
                return false;
            }
            server = listener;
            listening = true;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            if (server == null)
            {
                server = new NetworkServerSimple();
            }
            server.RegisterHandler(msgType, handler);
        }

        /// <summary>
        /// Sends a finished message to every ready connection.
        /// </summary>
        public static void SendWriterToReady(GameObject contextObj, NetworkWriter writer, int channelId)
        {
            foreach (NetworkConnection conn in connections)
            {
                if (conn.isReady)
                {
                    conn.SendWriter(writer, channelId);
                }
            }
        }

        /// <summary>
        /// Stops listening, drops every client and forgets the handlers.
        /// </summary>
        public static void Shutdown()
        {
            if (server != null)
            {
                server.Stop();
                server = null;
            }
            listening = false;
        }
    }
}
