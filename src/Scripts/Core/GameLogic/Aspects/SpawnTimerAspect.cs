/*
 * Shows a spawn countdown on networked objects. Once all aspects have started, it finds a
 * SpawnTimerValueSetter under the owner. Timer values arriving by client RPC are forwarded to that
 * setter, and Release drops the reference.
 */
using Assets.Scripts.RensaNor.Animation;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(
        GameObjectType.Unit, GameObjectType.SceneObject, GameObjectType.Projectile, GameObjectType.UserObject)]
    public class SpawnTimerAspect : BaseNetworkAspect, ISpawnTimerAspect
    {
        #region Aspect config and lifecycle

        private SpawnTimerAspectConfig Config => GetConfig<SpawnTimerAspectConfig>();

        private SpawnTimerValueSetter timerValueSetter;

        public override void AllAspectsStarted()
        {
            // Searches the owner and its children and may find nothing, which is why the RPC
            // checks for null.
            timerValueSetter = Owner.gameObject.GetComponentInChildren<SpawnTimerValueSetter>();
        }

        public override void Release()
        {
            timerValueSetter = null;
        }

        #endregion
        
        [ClientRpc]
        private void RpcSetCurrentTimerValue(int value)
        {
            // When no setter was found, or after Release, incoming values are ignored.
            if (timerValueSetter != null)
            {
                timerValueSetter.SetTimerValue(value);
            }
        }

        #region Network

        private void UNetVersion()
        {
        }

        protected static void InvokeRpcRpcSetCurrentTimerValue(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetCurrentTimerValue called on server.");
                return;
            }
            ((SpawnTimerAspect)obj).RpcSetCurrentTimerValue((int)reader.ReadPackedUInt32());
        }

        static int kRpcRpcSetCurrentTimerValue = -926862625;
        /// <summary>
        /// Runs once per type, registering the RPC handler under its id and the behaviour with
        /// NetworkCRC.
        /// </summary>
        static SpawnTimerAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(SpawnTimerAspect), kRpcRpcSetCurrentTimerValue, InvokeRpcRpcSetCurrentTimerValue);
            NetworkCRC.RegisterBehaviour("SpawnTimerAspect", 0);
        }

        #endregion Network
    }
}
