/*
 * Registers UpdateCondition with the shared ConditionMonitorUpdateHelper while monitoring, keyed
 * by this monitor, yet GetCondition always returns false.
 */
using Core.Shared.GameLogic.Aspects.Configs;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public class CheckAffectorInObjectConditionMonitor : ConditionMonitor<CheckAffectorInObjectConditionMonitorConfig>
    {
        public CheckAffectorInObjectConditionMonitor(CheckAffectorInObjectConditionMonitorConfig config) : base(config)
        {
        }

        public override bool GetCondition()
        {
            // Constant false, so each update driven by the helper yields the same result.
            return false;
        }

        protected override void StartMonitoring()
        {
            ConditionMonitorUpdateHelper.GetHelper().Subscribe(UpdateCondition, this);
        }

        protected override void StopMonitioring()
        {
            ConditionMonitorUpdateHelper.GetHelper().Unsubscribe(UpdateCondition, this);
        }
    }
}
