/*
 * Polls every frame through the shared update helper, so the value flips once the lifetime passes.
 * Example: LifeTime 2 and ValueWhenLife true give true until 2 seconds after the start, then
 * false.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Gives ValueWhenLife while LifeTime seconds have not passed since the start, and the
    /// opposite afterwards; checked every frame.
    /// </summary>
    public class LifeTimeConditionMonitor : ConditionMonitor<LifeTimeConditionMonitorConfig>
    {
        private float startTime;

        public LifeTimeConditionMonitor(LifeTimeConditionMonitorConfig config) : base(config)
        {
            startTime = Time.time;
        }

        public override bool GetCondition()
        {
            bool isAlive = Time.time - startTime < Config.LifeTime;
            return isAlive ? Config.ValueWhenLife : !Config.ValueWhenLife;
        }

        protected override void StartMonitoring()
        {
            // The clock restarts here; the first value read in Initialize, before this runs, uses
            // the constructor's start time.
            startTime = Time.time;
            ConditionMonitorUpdateHelper.GetHelper().Subscribe(UpdateCondition, this);
        }

        protected override void StopMonitioring()
        {
            ConditionMonitorUpdateHelper.GetHelper().Unsubscribe(UpdateCondition, this);
        }
    }
}
