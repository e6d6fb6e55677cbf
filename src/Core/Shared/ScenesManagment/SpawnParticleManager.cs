/*
 * Lets server-side code show one-shot spawn particles on every client and play a commentator audio
 * clip on a single connection. The static entry points forward to one static instance. The
 * particle config is sent as an index from ConfigsContainer and turned back into a config on each
 * client. A client skips the particle when fog of war hides its position, unless the caller
 * allowed it to appear there. The static constructor registers one reader delegate per message
 * key, and these delegates route incoming messages to the handler methods.
 */
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.FogOfWar;
using static Core.SharedSingletons;
using Core.Shared.Visual.Particles;
using Core.Visual.Particles;

namespace Core.Shared.ScenesManagment
{
    public class SpawnParticleManager : NetworkBehaviour
    {
        /// <summary>
        /// Only the first instance to wake claims this slot. The static entry points use it without
        /// a check, so an instance must exist before they are called.
        /// </summary>
        static SpawnParticleManager instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            // Only the owning instance clears the slot, so destroying a second instance does not
            // drop the active one.
            if (instance == this)
                instance = null;
        }

        public static void PlaceSpawnParticle(ParticleConfig particleConfig, Quaternion particleDirection, Vector3 particlePosition, bool castInFogOfWar)
        {
            var particleIndex = ConfigsContainer.GetConfigNumber(particleConfig);
            instance.RpcPlaceSpawnParticle(particleIndex, particleDirection, particlePosition, castInFogOfWar);
        }

        [ClientRpc]
        void RpcPlaceSpawnParticle(int particleIndex, Quaternion particleDirection, Vector3 particlePosition, bool castInFogOfWar)
        {
            if(!castInFogOfWar && !FogOfWarManager.FogController.IsRevealed(particlePosition))
                return;

            var particleConfig = ConfigsContainer.GetConfig<ParticleConfig>(particleIndex);
            // Only particles that destroy themselves when they finish are created. Any other
            // destroy mode is logged and nothing is spawned.
            if (particleConfig.GetParticleOptions().Destroy == ParticleOptions.DestroyMode.AutoWhenEnd)
            {
                particleConfig.SimpleCreateParticleObject(particlePosition, particleDirection, -1, null);
            }
            else
            {
                Core.Debug.LogErrorVisuals("Not supported partcles type!");
            }
        }

        public static void SendClientAudioSource(NetworkConnection target, string sourceId)
        {
            instance.TargetSendClientPlayAudioSource(target, sourceId);
        }

        [TargetRpc]
        void TargetSendClientPlayAudioSource(NetworkConnection target, string sourceId)
        {
            Client.Game.SoundFactory.GetCommentator().PlayAudioClipById(sourceId);
        }

        #region Network

        protected static void InvokeRpcRpcPlaceSpawnParticle(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPlaceSpawnParticle called on server.");
                return;
            }
            ((SpawnParticleManager)obj).RpcPlaceSpawnParticle((int)reader.ReadPackedUInt32(), reader.ReadQuaternion(), reader.ReadVector3(), reader.ReadBoolean());
        }

        protected static void InvokeRpcTargetSendClientPlayAudioSource(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC TargetSendClientPlayAudioSource called on server.");
                return;
            }
            ((SpawnParticleManager)obj).TargetSendClientPlayAudioSource(ClientScene.readyConnection, reader.ReadString());
        }

        static int kRpcRpcPlaceSpawnParticle = 1226777166;
        static int kTargetRpcTargetSendClientPlayAudioSource = -1590201288;
        static SpawnParticleManager()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(SpawnParticleManager), kRpcRpcPlaceSpawnParticle, InvokeRpcRpcPlaceSpawnParticle);
            NetworkBehaviour.RegisterRpcDelegate(typeof(SpawnParticleManager), kTargetRpcTargetSendClientPlayAudioSource, InvokeRpcTargetSendClientPlayAudioSource);
            NetworkCRC.RegisterBehaviour("SpawnParticleManager", 0);
        }

        #endregion Network
    }
}
