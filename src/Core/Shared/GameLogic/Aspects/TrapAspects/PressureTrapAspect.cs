/*
 * Mirrors a pressure trap's state on the client: whether it is pressed, and how long until it can
 * activate again. Both values come from the initial network state and later from two client RPCs.
 * A change in press state raises OnPressed and plays the click clip. A positive remaining time
 * starts a countdown coroutine that shows the whole seconds left at the trap's position and then
 * "Ready". The coroutine is keyed by the config name plus netId, the same key OnDestroy uses to
 * stop it.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.EventText;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using Shared.UnityHelpers;
using Shared.UnityHelpers.NetworkExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    [NetworkAspectProcessor(new[] {GameObjectType.SceneObject, GameObjectType.Projectile})]
    public class PressureTrapAspect : BaseNetworkAspect, ITrapAspect
    {
        // Id passed to the owner's sound aspect when the press state changes.
        private const string ClickAudioClipId = "ClickId";
        
        // FormerlySerializedAs keeps values that were saved under the old capitalized field names
        // when scenes or prefabs load.
        [FormerlySerializedAs("LinkedTraps")] [SerializeField] private List<PressureTrapAspect> linkedTraps = new List<PressureTrapAspect>();
        [FormerlySerializedAs("DeactivatedTraps")] [SerializeField] private List<PressureTrapAspect> deactivatedTraps = new List<PressureTrapAspect>();

        private bool isPressed;
        private float nextActivateTime;
        private ICollisionAspect collisionAspect;
        private IActivatedAspect activatedAspect;
		
        private PressureTrapAspectConfig Config => GetConfig<PressureTrapAspectConfig>();
        private bool IsPressed
        {
            get => isPressed;
            set
            {
                // The callback and click fire only on an actual change, so repeated identical
                // updates stay silent.
                if (isPressed != value)
                {
                    OnPressed?.Invoke(value);
                    Owner?.GetActiveAspect<ISoundEffectAspect>()?.PlayCustomAudioClip(ClickAudioClipId);
                }
                isPressed = value;
            }
        }
        public Action<bool> OnPressed { get; set; }
        private bool IsEnable => activatedAspect == null || activatedAspect.IsActivated;

        public List<PressureTrapAspect> LinkedTraps => linkedTraps;
        public List<PressureTrapAspect> DeactivatedTraps => deactivatedTraps;

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
        }

        public override void Release()
        {
        }

        private void OnDestroy()
        {
            // Skipped when either the config or the coroutine controller is missing, since the key
            // needs the config and stopping needs the controller.
            if (Config != null && SharedSingletons.CoroutinesController != null)
            {
                SharedSingletons.CoroutinesController.StopSingletonCoroutine(Config.name + netId);
            }
        }

        private IEnumerator SimpleCoroutime()
        {
            while (nextActivateTime > 0)
            {
                // Shows the integer part, e.g. "3" for 3.6 remaining.
                UIBattleManager.Instance?.TextManager?.ShowTeleportCooldownTime(((int)nextActivateTime).ToString(), transform.position);

                // Waits out the fraction first. For example, 3.6 shows "3" and waits 0.6. At about
                // 3.0 the interval is zero, so only the time passed meanwhile is subtracted. Next,
                // about 2.98 shows "2" and waits 0.98.
                var timeInterval = nextActivateTime - (int)nextActivateTime;
                var previewTime = Time.time;

                yield return new WaitForSecondsRealtime(timeInterval);
                
                // Subtracts the game time that actually passed rather than the requested interval.
                var delta = Time.time - previewTime;

                nextActivateTime -= delta;
            }

            // Uses Unity's overloaded null check, because the trap may have been destroyed while
            // the coroutine waited.
            if(transform != null)
                UIBattleManager.Instance?.TextManager?.ShowTeleportCooldownTime("Ready", transform.position);
        }

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            // Only the full initial state carries data for this aspect. Later changes arrive
            // through the two RPCs below.
            if (isInitialState)
            {
                nextActivateTime = reader.ReadSingle();

                if (nextActivateTime > 0)
                {
                    SharedSingletons.CoroutinesController.StartSingletonCoroutine(Config.name + netId, SimpleCoroutime());
                }

                IsPressed = reader.ReadBoolean();
            }
        }

        [ClientRpc]
        private void RpcSyncNextActivateTime(float activateTime)
        {
            // The RPC carries an absolute game time, and subtracting the current game time gives
            // what is left, e.g. 130 - 125.5 = 4.5.
            nextActivateTime = activateTime - Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime;
            SharedSingletons.CoroutinesController.StartSingletonCoroutine(Config.name + netId, SimpleCoroutime());
        }

        [ClientRpc]
        private void RpcSyncPressState(bool state)
        {
            IsPressed = state;
        }

        #region Network

        // Handler registered for the RPC id below. It does nothing but log an error unless the
        // client is active, and it reads the single argument before calling the RPC method.
        protected static void InvokeRpcRpcSyncNextActivateTime(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncNextActivateTime called on server.");
                return;
            }
            ((PressureTrapAspect)obj).RpcSyncNextActivateTime(reader.ReadSingle());
        }

        protected static void InvokeRpcRpcSyncPressState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncPressState called on server.");
                return;
            }
            ((PressureTrapAspect)obj).RpcSyncPressState(reader.ReadBoolean());
        }

        // Ids that incoming RPC messages are dispatched by. The static constructor registers them
        // with their handlers for this type.
        static int kRpcRpcSyncNextActivateTime = 1124901244;
        static int kRpcRpcSyncPressState = 1465360511;
        static PressureTrapAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(PressureTrapAspect), kRpcRpcSyncNextActivateTime, InvokeRpcRpcSyncNextActivateTime);
            NetworkBehaviour.RegisterRpcDelegate(typeof(PressureTrapAspect), kRpcRpcSyncPressState, InvokeRpcRpcSyncPressState);
            NetworkCRC.RegisterBehaviour("PressureTrapAspect", 0);
        }

        #endregion Network
    }
}
