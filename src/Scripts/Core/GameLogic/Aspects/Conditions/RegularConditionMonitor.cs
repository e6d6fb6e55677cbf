/*
 * Polls the condition every frame through the shared update helper, keyed by this monitor.
 */
using Core.Shared.GameLogic.Aspects.Configs;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Re-evaluates the condition every frame.
    /// </summary>
    public class RegularConditionMonitor : ConditionMonitor<RegularConditionMonitorConfig>
    {
        public RegularConditionMonitor(RegularConditionMonitorConfig config) : base(config)
        {
        }

        protected override void StartMonitoring()
        {
            ConditionMonitorUpdateHelper.GetHelper().Subscribe(UpdateCondition, this);
        }

        protected override void StopMonitioring()
        {
            // Delegates built from the same method and instance compare equal, so this removes the
            // entry.
            ConditionMonitorUpdateHelper.GetHelper().Unsubscribe(UpdateCondition, this);
        }
    }
}
