// Stand-in for the Unity engine (UnityEngine.Networking.ClientScene): the client's networked objects, made and driven by the server's messages.
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Keeps the client's spawned objects by net id and the spawnable prefabs by asset id, and
    /// handles the server's object messages: ObjectSpawn makes an object from its prefab,
    /// ObjectSpawnScene wakes a scene object by its scene id, UpdateVars and Rpc reach the object
    /// with the message's net id, ObjectDestroy destroys it and Owner makes it the local player.
    /// </summary>
    public static class ClientScene
    {
        private static readonly Dictionary<NetworkInstanceId, NetworkIdentity> objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        private static readonly Dictionary<NetworkHash128, GameObject> prefabs = new Dictionary<NetworkHash128, GameObject>();
        private static readonly Dictionary<short, NetworkIdentity> localPlayers = new Dictionary<short, NetworkIdentity>();
        private static readonly Dictionary<NetworkInstanceId, short> pendingOwners = new Dictionary<NetworkInstanceId, short>();

        /// <summary>The connection the server's objects came over; commands go back on it.</summary>
        public static NetworkConnection readyConnection { get; private set; }

        /// <summary>
        /// Makes the prefab spawnable. The editor gives a prefab its asset id; here a prefab that
        /// has none gets one from its name, which the server's copy of the prefab shares.
        /// </summary>
        public static void RegisterPrefab(GameObject prefab)
        {
            NetworkIdentity identity = prefab.GetComponent<NetworkIdentity>();
            if (identity == null)
            {
                Debug.LogError("Could not register '" + prefab.name + "' since it contains no NetworkIdentity component");
                return;
            }
            if (!identity.assetId.IsValid())
            {
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(prefab.name));
                identity.SetDynamicAssetId(NetworkHash128.Parse(System.Convert.ToHexString(hash)));
            }
            prefabs[identity.assetId] = prefab;
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity identity = Find(netId);
            return identity != null ? identity.gameObject : null;
        }

        /// <summary>
        /// Destroys the spawned objects and forgets them; scene objects are only deactivated.
        /// </summary>
        public static void DestroyAllClientObjects()
        {
            foreach (NetworkIdentity identity in objects.Values)
            {
                if (identity != null)
                {
                    if (identity.sceneId == 0)
                    {
                        Object.Destroy(identity.gameObject);
                    }
                    else
                    {
                        identity.gameObject.SetActive(false);
                    }
                }
            }
            objects.Clear();
            localPlayers.Clear();
            pendingOwners.Clear();
        }

        internal static void RegisterSystemHandlers(NetworkClient client)
        {
            client.RegisterHandler(MsgType.ObjectSpawn, OnObjectSpawn);
            client.RegisterHandler(MsgType.ObjectSpawnScene, OnObjectSpawnScene);
            client.RegisterHandler(MsgType.UpdateVars, OnUpdateVarsMessage);
            client.RegisterHandler(MsgType.Rpc, OnRPCMessage);
            client.RegisterHandler(MsgType.ObjectDestroy, OnObjectDestroy);
            client.RegisterHandler(MsgType.Owner, OnOwnerMessage);
        }

        private static NetworkIdentity Find(NetworkInstanceId netId)
        {
            NetworkIdentity identity;
            objects.TryGetValue(netId, out identity);
            return identity != null ? identity : null;
        }

        /// <summary>
        /// ObjectSpawn: packed net id, asset id, position, the initial state (UInt16-sized bytes),
        /// rotation. An object the client already has (a reconnect) only reads the state again.
        /// </summary>
        private static void OnObjectSpawn(NetworkMessage netMsg)
        {
            NetworkReader reader = netMsg.reader;
            NetworkInstanceId netId = reader.ReadNetworkId();
            NetworkHash128 assetId = reader.ReadNetworkHash128();
            Vector3 position = reader.ReadVector3();
            byte[] payload = reader.ReadBytesAndSize();
            Quaternion rotation = reader.Length - reader.Position >= 16 ? reader.ReadQuaternion() : Quaternion.identity;
            readyConnection = netMsg.conn;

            NetworkIdentity existing = Find(netId);
            if (existing != null)
            {
                ApplySpawnPayload(existing, position, payload, netId, false);
                return;
            }
            GameObject prefab;
            if (!prefabs.TryGetValue(assetId, out prefab) || prefab == null)
            {
                Debug.LogError("Failed to spawn server object, did you forget to add it to the NetworkManager? assetId=" + assetId + " netId=" + netId);
                return;
            }
            GameObject instance = Object.Instantiate(prefab, position, rotation);
            ApplySpawnPayload(instance.GetComponent<NetworkIdentity>(), position, payload, netId, true);
        }

        /// <summary>
        /// ObjectSpawnScene: packed net id, packed scene id, position, the initial state.
        /// </summary>
        private static void OnObjectSpawnScene(NetworkMessage netMsg)
        {
            NetworkReader reader = netMsg.reader;
            NetworkInstanceId netId = reader.ReadNetworkId();
            uint sceneId = reader.ReadPackedUInt32();
            Vector3 position = reader.ReadVector3();
            byte[] payload = reader.ReadBytesAndSize();
            readyConnection = netMsg.conn;

            NetworkIdentity existing = Find(netId);
            if (existing != null)
            {
                ApplySpawnPayload(existing, position, payload, netId, false);
                return;
            }
            foreach (NetworkIdentity identity in Resources.FindObjectsOfTypeAll<NetworkIdentity>())
            {
                if (identity.sceneId == sceneId && !objects.ContainsValue(identity))
                {
                    ApplySpawnPayload(identity, position, payload, netId, true);
                    return;
                }
            }
            Debug.LogError("Spawn scene object not found for " + sceneId);
        }

        private static void ApplySpawnPayload(NetworkIdentity identity, Vector3 position, byte[] payload, NetworkInstanceId netId, bool isNew)
        {
            if (!identity.gameObject.activeSelf)
            {
                identity.gameObject.SetActive(true);
            }
            identity.transform.position = position;
            if (payload.Length > 0)
            {
                identity.OnUpdateVars(new NetworkReader(payload), true);
            }
            if (!isNew)
            {
                return;
            }
            identity.SetNetworkInstanceId(netId);
            objects[netId] = identity;
            short playerControllerId;
            if (pendingOwners.TryGetValue(netId, out playerControllerId))
            {
                pendingOwners.Remove(netId);
                AddLocalPlayer(identity, playerControllerId);
            }
        }

        /// <summary>
        /// UpdateVars: packed net id, then each behaviour's changed state in component order.
        /// </summary>
        private static void OnUpdateVarsMessage(NetworkMessage netMsg)
        {
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                Debug.LogWarning("Did not find target for sync message for " + netId);
                return;
            }
            identity.OnUpdateVars(netMsg.reader, false);
        }

        /// <summary>
        /// Rpc (ClientRpc and TargetRpc): packed hash, packed net id, the call's arguments.
        /// </summary>
        private static void OnRPCMessage(NetworkMessage netMsg)
        {
            int cmdHash = (int)netMsg.reader.ReadPackedUInt32();
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                Debug.LogWarning("Did not find target for RPC message for " + netId);
                return;
            }
            identity.HandleRPC(cmdHash, netMsg.reader);
        }

        /// <summary>
        /// ObjectDestroy: packed net id.
        /// </summary>
        private static void OnObjectDestroy(NetworkMessage netMsg)
        {
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                Debug.LogWarning("Did not find target for destroy message for " + netId);
                return;
            }
            objects.Remove(netId);
            if (identity.sceneId == 0)
            {
                Object.Destroy(identity.gameObject);
            }
            else
            {
                identity.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Owner: packed net id, packed player controller id. The object becomes this client's
        /// player for that id; one not spawned yet becomes it when it is.
        /// </summary>
        private static void OnOwnerMessage(NetworkMessage netMsg)
        {
            NetworkInstanceId netId = netMsg.reader.ReadNetworkId();
            short playerControllerId = (short)netMsg.reader.ReadPackedUInt32();
            NetworkIdentity identity = Find(netId);
            if (identity == null)
            {
                pendingOwners[netId] = playerControllerId;
                return;
            }
            AddLocalPlayer(identity, playerControllerId);
        }

        private static void AddLocalPlayer(NetworkIdentity identity, short playerControllerId)
        {
            NetworkIdentity old;
            if (localPlayers.TryGetValue(playerControllerId, out old) && old != null && old != identity)
            {
                old.SetNotLocalPlayer();
            }
            localPlayers[playerControllerId] = identity;
            identity.SetLocalPlayer();
        }
    }
}
