// Stand-in for the Unity engine (UnityEngine.Networking.NetworkManager): starts and stops the client and raises the client callbacks.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Owns the NetworkClient. StartClient makes a client, registers the manager's own handlers
    /// and the spawnable prefabs, connects to networkAddress:networkPort and calls OnStartClient,
    /// where the game adds or replaces handlers. StopClient also destroys the client's spawned
    /// objects.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public NetworkClient client;
        public List<GameObject> spawnPrefabs = new List<GameObject>();

        private readonly ConnectionConfig config = new ConnectionConfig();

        public ConnectionConfig connectionConfig
        {
            get { return config; }
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public bool IsClientConnected()
        {
            return client != null && client.isConnected;
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            client.RegisterHandler(MsgType.Connect, OnClientConnectInternal);
            client.RegisterHandler(MsgType.Disconnect, OnClientDisconnectInternal);
            client.RegisterHandler(MsgType.Error, OnClientErrorInternal);
            foreach (GameObject prefab in spawnPrefabs)
            {
                ClientScene.RegisterPrefab(prefab);
            }
            client.Connect(networkAddress, networkPort);
            OnStartClient(client);
            return client;
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Disconnect();
                client.Shutdown();
                client = null;
            }
            ClientScene.DestroyAllClientObjects();
        }

        private void OnClientConnectInternal(NetworkMessage netMsg)
        {
            OnClientConnect(netMsg.conn);
        }

        private void OnClientDisconnectInternal(NetworkMessage netMsg)
        {
            OnClientDisconnect(netMsg.conn);
        }

        private void OnClientErrorInternal(NetworkMessage netMsg)
        {
            OnClientError(netMsg.conn, netMsg.reader.ReadInt32());
        }

        public virtual void OnStartClient(NetworkClient client)
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnClientConnect(NetworkConnection conn)
        {
            // This stub only marks this end ready, whereas Unity's base method calls
            // ClientScene.Ready, which informs the server, and adds a player when autoCreatePlayer
            // is set.
            conn.isReady = true;
        }

        public virtual void OnClientDisconnect(NetworkConnection conn)
        {
            StopClient();
        }

        public virtual void OnClientError(NetworkConnection conn, int errorCode)
        {
        }

        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
        }

        public virtual void OnServerDisconnect(NetworkConnection conn)
        {
            // This stub only closes the connection, whereas Unity's base method destroys the
            // player objects of the connection.
            conn.Disconnect();
        }
    }
}
