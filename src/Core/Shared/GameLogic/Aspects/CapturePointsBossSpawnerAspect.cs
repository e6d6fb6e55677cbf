/*
 * Runs a client-side boss respawn countdown and raises OnSpawnedValueChanged whenever the spawned
 * flag flips. The initial network snapshot sets the remaining time and the flag, and the server
 * restarts the countdown later through RpcSyncStartRespawn. After StartAspect, Update lowers
 * RespawnTime each frame until it reaches zero. It then marks the boss as spawned and stops
 * counting until the next restart RPC.
 */
using Core.Configs.FireConfigs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using Shared;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    public class CapturePointsBossSpawnerAspect : BaseNetworkAspect, IBossSpawnerAspect
    {
        private bool isBossSpawned;

        public float RespawnTime { get; private set; }

        private CapturePointsBossSpawnerConfig Config => GetConfig<CapturePointsBossSpawnerConfig>();

        public bool IsBossSpawned
        {
            get { return isBossSpawned; }
            // The event fires only on a real change and before the field is written, so a handler
            // that reads IsBossSpawned still sees the old value.
            private set
            {
                if (isBossSpawned != value)
                {
                    OnSpawnedValueChanged?.Invoke(value);
                }

                isBossSpawned = value;
            }
        }

        public System.Action<bool> OnSpawnedValueChanged { get; set; }

        /// <summary>
        /// Inspector-assigned teleport objects, each with its exit transforms.
        /// </summary>
        [SerializeField]
        private TeleportsColliders[] teleports;

        /// <summary>
        /// Keeps Update idle until StartAspect has run.
        /// </summary>
        private bool isStarted;

        public override void StartAspect()
        {
            isStarted = true;
            base.StartAspect();
        }

        private void Update()
        {
            if (!isStarted)
            {
                return;
            }

            if (IsBossSpawned)
            {
                return;
            }

            // Example: with RespawnTime at 5 and 60 frames per second, the value reaches 0 after
            // about 300 frames. It may end slightly below zero.
            RespawnTime -= Time.deltaTime;
            if (RespawnTime <= 0)
            {
                IsBossSpawned = true;
            }
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // Only the initial snapshot carries data, and delta updates read nothing.
            if (isInitialState)
            {
                RespawnTime = reader.ReadSingle();
                IsBossSpawned = reader.ReadBoolean();
            }
        }

        [ClientRpc]
        private void RpcSyncStartRespawn(float respawnTime)
        {
            // The time is set before the flag, so OnSpawnedValueChanged(false) handlers read the
            // new countdown.
            RespawnTime = respawnTime;
            IsBossSpawned = false;
        }

        public override void Release()
        {

        }

        #region Network

        /// <summary>
        /// Client-only handler that reads the respawn time as a float and forwards it.
        /// </summary>
        protected static void InvokeRpcRpcSyncStartRespawn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncStartRespawn called on server.");
                return;
            }
            ((CapturePointsBossSpawnerAspect)obj).RpcSyncStartRespawn(reader.ReadSingle());
        }

        static int kRpcRpcSyncStartRespawn = 1510629134;
        static CapturePointsBossSpawnerAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(CapturePointsBossSpawnerAspect), kRpcRpcSyncStartRespawn, InvokeRpcRpcSyncStartRespawn);
            NetworkCRC.RegisterBehaviour("CapturePointsBossSpawnerAspect", 0);
        }

        #endregion Network
    }

    /// <summary>
    /// Inspector data that pairs a teleport network object with its escape points.
    /// </summary>
    [System.Serializable]
    class TeleportsColliders
    {
        [SerializeField]
        internal NetworkObject TeleportObject;
        [SerializeField]
        internal Transform[] TeleportsEscapes;
    }
}
