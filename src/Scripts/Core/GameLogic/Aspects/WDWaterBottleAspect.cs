/*
 * Water bottle variant that reads its own WD config for lifetime and capture time, starts in
 * NotCaptured, and sends state changes to all clients through a ClientRpc. It can also tell one
 * client how much water was collected, shown as floating text at the owner's position. The static
 * constructor registers both RPC handlers so that incoming calls are dispatched to them.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine.Networking;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;

namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.Projectile)]
    public class WDWaterBottleAspect: BaseWaterBottleAspect
    {
        private float lifeTime;

        private WDWaterBottleAspectConfig Config { get { return GetConfig<WDWaterBottleAspectConfig>(); } }

        public override void StartAspect()
        {
            // Setting NotCaptured goes through the property setter, so OnStateChanged fires if the
            // state was different.
            WaterBottleState = WaterBottleState.NotCaptured;
            lifeTime = Config.LifeTime;
        }

        public override float MaxCaptureProgress
        {
            get { return Config.CaptureBottleTime; }
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            DeserializeLogic(reader, isInitialState);
        }

        [TargetRpc]
        public void TargetSyncWaterCollected(NetworkConnection target, int waterCount)
        {
            // Runs only on the client whose connection is targeted; a waterCount of 3 shows as +3.
            SingletonMonobehaviour<UIBattleManager>.Instance.TextManager.ShowWater($"+{waterCount}", Owner.transform.position);
        }

        protected override void SyncWaterStateLogic(byte newState)
        {
            RpcSynchWaterState(newState);
        }

        [ClientRpc]
        private void RpcSynchWaterState(byte newState)
        {
            // Assigned through the property, so client-side OnStateChanged listeners fire on each
            // actual change.
            WaterBottleState = (WaterBottleState)newState;
        }

        #region Network

        protected static void InvokeRpcTargetSyncWaterCollected(NetworkBehaviour obj, NetworkReader reader)
        {
            // Incoming RPC handlers refuse to run when no client is active, logging an error and
            // dropping the message.
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC TargetSyncWaterCollected called on server.");
                return;
            }
            ((WDWaterBottleAspect)obj).TargetSyncWaterCollected(ClientScene.readyConnection, (int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcSynchWaterState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC RpcSynchWaterState called on server.");
                return;
            }
            ((WDWaterBottleAspect)obj).RpcSynchWaterState((byte)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Keys under which the two handlers are registered in the static constructor.
        /// </summary>
        static int kTargetRpcTargetSyncWaterCollected = 804799493;
        static int kRpcRpcSynchWaterState = 418190480;
        static WDWaterBottleAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(WDWaterBottleAspect), kTargetRpcTargetSyncWaterCollected, InvokeRpcTargetSyncWaterCollected);
            NetworkBehaviour.RegisterRpcDelegate(typeof(WDWaterBottleAspect), kRpcRpcSynchWaterState, InvokeRpcRpcSynchWaterState);
            NetworkCRC.RegisterBehaviour("WDWaterBottleAspect", 0);
        }

        #endregion Network
    }
}
