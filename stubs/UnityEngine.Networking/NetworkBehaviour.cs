// Stand-in for the Unity engine (UnityEngine.Networking.NetworkBehaviour / NetworkIdentity): the networked component base and the object's network identity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// The network identity of an object: its id, the asset id of its prefab, and whether this
    /// client owns it (isLocalPlayer) or has authority over it. The client scene sets them from
    /// the server's spawn and owner messages.
    /// </summary>
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField]
        private NetworkHash128 m_AssetId;

        [SerializeField]
        private uint m_SceneId;

        [SerializeField]
        private bool m_LocalPlayerAuthority;

        private NetworkInstanceId id;
        private bool authority;
        private bool localPlayer;

        public NetworkInstanceId netId
        {
            get { return id; }
        }

        public NetworkHash128 assetId
        {
            get { return m_AssetId; }
        }

        internal uint sceneId
        {
            get { return m_SceneId; }
        }

        public bool hasAuthority
        {
            get { return authority; }
        }

        public bool isLocalPlayer
        {
            get { return localPlayer; }
        }

        /// <summary>Whether the owning client gets authority with the object (set on the prefab).</summary>
        public bool localPlayerAuthority
        {
            get { return m_LocalPlayerAuthority; }
            set { m_LocalPlayerAuthority = value; }
        }

        internal void SetDynamicAssetId(NetworkHash128 newAssetId)
        {
            m_AssetId = newAssetId;
        }

        internal void SetNetworkInstanceId(NetworkInstanceId newId)
        {
            id = newId;
        }

        /// <summary>
        /// Reads a snapshot: each NetworkBehaviour of the object in component order reads its part.
        /// </summary>
        internal void OnUpdateVars(NetworkReader reader, bool initialState)
        {
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
            {
                behaviour.OnDeserialize(reader, initialState);
            }
        }

        /// <summary>
        /// Hands an RPC to the first behaviour of the class that registered the hash.
        /// </summary>
        internal void HandleRPC(int cmdHash, NetworkReader reader)
        {
            Type invokeClass;
            NetworkBehaviour.CmdDelegate invoker;
            if (!NetworkBehaviour.GetInvokerForHash(cmdHash, out invokeClass, out invoker))
            {
                Debug.LogError("Found no receiver for incoming [ClientRpc] " + cmdHash + " on " + gameObject.name + ", the server and client should have the same NetworkBehaviour instances [netId=" + netId + "].");
                return;
            }
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
            {
                if (invokeClass.IsInstanceOfType(behaviour))
                {
                    invoker(behaviour, reader);
                    return;
                }
            }
            Debug.LogError("Found no behaviour for incoming [ClientRpc] " + cmdHash + " on " + gameObject.name + " [netId=" + netId + "].");
        }

        /// <summary>
        /// Makes the object this client's player: it gets authority when the prefab allows it.
        /// </summary>
        internal void SetLocalPlayer()
        {
            localPlayer = true;
            bool hadAuthority = authority;
            if (m_LocalPlayerAuthority)
            {
                authority = true;
            }
            foreach (NetworkBehaviour behaviour in GetComponents<NetworkBehaviour>())
            {
                behaviour.OnStartLocalPlayer();
                if (m_LocalPlayerAuthority && !hadAuthority)
                {
                    behaviour.OnStartAuthority();
                }
            }
        }

        internal void SetNotLocalPlayer()
        {
            localPlayer = false;
            authority = false;
        }
    }

    /// <summary>
    /// Base for networked components: dirty bits for state sync, the serialise hooks and the
    /// table of remote-call invokers that the generated code registers.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        private static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> rpcInvokers = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

        private uint dirtyBits;

        /// <summary>The network id of this object's NetworkIdentity; empty when it has none.</summary>
        public NetworkInstanceId netId
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity != null ? identity.netId : new NetworkInstanceId();
            }
        }

        public bool isLocalPlayer
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity != null && identity.isLocalPlayer;
            }
        }

        public bool hasAuthority
        {
            get
            {
                NetworkIdentity identity = GetComponent<NetworkIdentity>();
                return identity != null && identity.hasAuthority;
            }
        }

        protected uint syncVarDirtyBits
        {
            get { return dirtyBits; }
        }

        public void SetDirtyBit(uint dirtyBit)
        {
            dirtyBits |= dirtyBit;
        }

        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            if (!rpcInvokers.ContainsKey(cmdHash))
            {
                rpcInvokers.Add(cmdHash, new KeyValuePair<Type, CmdDelegate>(invokeClass, func));
            }
        }

        internal static bool GetInvokerForHash(int cmdHash, out Type invokeClass, out CmdDelegate invoker)
        {
            KeyValuePair<Type, CmdDelegate> entry;
            bool found = rpcInvokers.TryGetValue(cmdHash, out entry);
            invokeClass = entry.Key;
            invoker = entry.Value;
            return found;
        }

        /// <summary>
        /// Sends a ClientRpc to the ready clients; only a running server may.
        /// </summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object or not on server: " + rpcName);
                return;
            }
            writer.FinishMessage();
            NetworkServer.SendWriterToReady(gameObject, writer, channelId);
        }

        /// <summary>
        /// Sends a TargetRpc to one client's connection.
        /// </summary>
        protected void SendTargetRPCInternal(NetworkConnection conn, NetworkWriter writer, int channelId, string rpcName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("TargetRpc call on un-spawned object or not on server: " + rpcName);
                return;
            }
            writer.FinishMessage();
            conn.SendWriter(writer, channelId);
        }

        /// <summary>
        /// Sends a Command to the server over the client's connection; only the object's owner may.
        /// </summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority: " + cmdName);
                return;
            }
            if (ClientScene.readyConnection == null)
            {
                Debug.LogError("Send command attempted with no client running: " + cmdName);
                return;
            }
            writer.FinishMessage();
            ClientScene.readyConnection.SendWriter(writer, channelId);
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }

        public virtual void OnStartAuthority()
        {
        }

        public virtual void OnStopAuthority()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }
    }
}
