// Stand-in for the Unity engine (UnityEngine.Networking.NetworkBehaviour / NetworkIdentity): the networked component base and the object's network identity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// The network identity of an object: its id and whether this client has authority over it.
    /// Objects are spawned by the server, which this process does not run, so ids stay empty
    /// until set.
    /// </summary>
    public sealed class NetworkIdentity : MonoBehaviour
    {
        private NetworkInstanceId id;
        private bool authority;

        public NetworkInstanceId netId
        {
            get { return id; }
        }

        public bool hasAuthority
        {
            get { return authority; }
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

        /// <summary>
        /// Sends a ClientRpc to the clients; only a server may, and this process is never one.
        /// </summary>
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("ClientRpc call on un-spawned object or not on server: " + rpcName);
                return;
            }
            writer.FinishMessage();
        }

        /// <summary>
        /// Sends a Command to the server over the client's connection.
        /// </summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            // Filled by the client scene (networking stand-in).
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
    }
}
