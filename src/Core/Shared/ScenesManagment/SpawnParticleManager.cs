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
    }
}
