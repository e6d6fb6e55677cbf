/*
 * Shared base for the networked water bottle aspect. It holds the bottle's WaterBottleState,
 * raising OnStateChanged only on real changes, and a capture progress read from network updates.
 * Subclasses route OnDeserializeAspect to DeserializeLogic and implement SyncWaterStateLogic to
 * push a new state to clients.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.Data;
using Core.Shared.ComplexValue;
using UnityEngine.Networking;
using System;

namespace Scripts.Core.GameLogic.Aspects
{
    public abstract class BaseWaterBottleAspect : BaseNetworkAspect, IWaterBottleAspect
    {
        private DeathMatchMode deathMatchMode;

        private byte networkMask;

        /// <summary>
        /// Bit 0 of the delta mask flags that a capture progress value follows.
        /// </summary>
        private const byte captureProgressBit = 1 << 0;

        public WaterBottleState waterBottleState;

        public int objectsInsideCount;

        private WaterBottleAspectConfig Config { get { return GetConfig<WaterBottleAspectConfig>(); } }
        public WaterBottleState WaterBottleState
        {
            get {
                return waterBottleState;
            }
            protected set
            {
                // Setting the same state again is ignored, so listeners are not notified twice.
                if (waterBottleState == value) {
                    return;
                }
                waterBottleState = value;
                OnStateChanged?.Invoke(waterBottleState);
            }
        }
        public Action<WaterBottleState> OnStateChanged { get; set; }
        public Action OnRelease { get; set; }

        private float currentCaptureProgress;
        public float CurrentCaptureProgress
        {
            get { return currentCaptureProgress; }
            private set
            {
                currentCaptureProgress = value;
            }
        }

        public virtual float MaxCaptureProgress
        {
            // Read from the config on each access; WDWaterBottleAspect overrides it to use its own
            // config type.
            get { return Config.CaptureBottleTime; }
        }

        public void SetForceCollectible()
        {
            WaterBottleState = WaterBottleState.ForceCollectible;
        }

        protected void DeserializeLogic(NetworkReader reader, bool isInitialState)
        {
            // An initial state always carries the progress float. A delta starts with a mask byte
            // and carries the float only when the capture-progress bit is set: mask 1 reads a
            // float, while mask 0 reads nothing more.
            if (isInitialState)
            {
                CurrentCaptureProgress = reader.ReadSingle();
            }
            else
            {
                var mask = reader.ReadByte();

                if (IsBitSerialized(captureProgressBit, mask))
                {
                    CurrentCaptureProgress = reader.ReadSingle();
                }
            }
        }

        protected void Update()
        {
        }

        public override void Release()
        {
            OnRelease?.Invoke();
        }

        protected abstract void SyncWaterStateLogic(byte newState);
    }
}
