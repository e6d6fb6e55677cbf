/*
 * Water bottle variant that takes capture time from the base WaterBottleAspectConfig and sends
 * state changes to all clients through a ClientRpc, registering that RPC's handler in its static
 * constructor.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile)]
    public class WaterBottleAspect: BaseWaterBottleAspect
    {
        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            DeserializeLogic(reader, isInitialState);
        }

        [ClientRpc]
        private void RpcSynchWaterState(byte newState)
        {
            // Assigned through the property, so OnStateChanged fires on clients only when the
            // received state differs.
            WaterBottleState = (WaterBottleState)newState;
        }

        protected override void SyncWaterStateLogic(byte newState)
        {
            RpcSynchWaterState(newState);
        }

        #region Network

        protected static void InvokeRpcRpcSynchWaterState(NetworkBehaviour obj, NetworkReader reader)
        {
            // Rejects the call when no client is active; otherwise the packed uint from the reader
            // is cast to byte before the state is set.
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC RpcSynchWaterState called on server.");
                return;
            }
            ((WaterBottleAspect)obj).RpcSynchWaterState((byte)reader.ReadPackedUInt32());
        }

        static int kRpcRpcSynchWaterState = -1569561488;
        static WaterBottleAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(WaterBottleAspect), kRpcRpcSynchWaterState, InvokeRpcRpcSynchWaterState);
            NetworkCRC.RegisterBehaviour("WaterBottleAspect", 0);
        }

        #endregion Network
    }
}
