/*
 * Counts elapsed match time locally from unscaled frame time. Three serialized variables carry the
 * started flag, the overtime flag and a server time snapshot. Time accrues only while the timer
 * runs, the game is not paused and clock synchronization is complete. A server snapshot replaces
 * the local total only when the two differ by more than two seconds. For Decreasing time, passing
 * the mode's game length sets overtime once and raises OnOverTime.
 */
using Core.Shared.GameLogic.Aspects.Util;
using Shared.UnityHelpers.NetworkExtension;
using System;
using static Core.Client;
using JetBrains.Annotations;
using Shared.UnityHelpers;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic
{
    public class InGameTime : BaseSmartSerializer
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;

        /// <summary>
        /// Drift tolerance in seconds before local time is snapped to the server value.
        /// </summary>
        private const float CLIENT_SYNC_TIME_NECESSARY_VALUE = 2f;

        [UsedImplicitly]
        private TimeType timeType;
        
        public Action OnOverTime;

        private SerializableBool isTimerStarted = new SerializableBool();
        private SerializableFloat serverSynchedTime = new SerializableFloat();
        private SerializableBool isOvertime = new SerializableBool();

        public InGameTime(INetworkBehaviour networkBehaviour) : base(networkBehaviour)
        {
            
        }

        public void InitializeTimeType(TimeType newTimeType)
        {
            timeType = newTimeType;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(isTimerStarted);
            AddNewVariable(isOvertime);
            AddNewVariable(serverSynchedTime);
            
            // Example: local 30.0 and server 32.5 differ by 2.5, so local jumps to 32.5; server
            // 31.5 differs by 1.5 and local time is kept.
            serverSynchedTime.OnChangeValue += OnNewServerSynchedTime;
        }

        public TimeType TimeType => timeType;

        public float TotalGameTime { get; private set; }

        public bool IsTimerStarted => isTimerStarted.CurrentValue;

        public bool IsOvertime => isOvertime.CurrentValue;

        private bool IsSessionSuspended => StatusManager.IsGamePaused();

        public void Update()
        {
            if (!IsTimerStarted || IsSessionSuspended)
            {
                return;
            }
    
            if (!SynhStatic.TimeSynhronisedComplete)
            {
               return;
            }

            // Unscaled time keeps the count independent of Time.timeScale.
            TotalGameTime += UnityEngine.Time.unscaledDeltaTime;

            CheckForOverTime();
        }

        private void OnNewServerSynchedTime(float newSynchedTime)
        {
            if (Math.Abs(TotalGameTime - newSynchedTime) > CLIENT_SYNC_TIME_NECESSARY_VALUE) //Client network time synchronization value
            {
                TotalGameTime = newSynchedTime;
            }
        }

        public override void OnDeserialize(NetworkReader reader, bool isInitialState)
        {
            base.OnDeserialize(reader, isInitialState);
        }

        private void CheckForOverTime()
        {
            // The overtime flag check stops the event from firing again on later frames once it is
            // set.
            if (timeType.Equals(TimeType.Decreasing) && !isOvertime.CurrentValue)
            {
                if (TotalGameTime > Data.ModeData.GameTimeLength)
                {
                    isOvertime.CurrentValue = true;
                    OnOverTime?.Invoke();
                }
            }
        }
    }
}
