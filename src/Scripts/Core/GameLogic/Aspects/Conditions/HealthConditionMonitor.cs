/*
 * Re-checks the condition on every health change of the target's active health aspect; the new
 * health value itself is ignored and the config's condition is read again. Without a target or a
 * health aspect nothing is subscribed.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Re-evaluates the condition on each health change of the target.
    /// </summary>
    public class HealthConditionMonitor : ConditionMonitor<HealthConditionMonitorConfig>
    {
        private IHealthAspect healthAspect;

        public HealthConditionMonitor(HealthConditionMonitorConfig config) : base(config)
        {
        }

        protected override void StartMonitoring()
        {
            healthAspect = Target?.GetActiveAspect<IHealthAspect>();
            if (healthAspect != null)
            {
                healthAspect.OnHealthChange += OnHealthChange;
            }
        }

        protected override void StopMonitioring()
        {
            if (healthAspect != null)
            {
                // Unsubscribing and dropping the reference makes a second stop do nothing.
                healthAspect.OnHealthChange -= OnHealthChange;
                healthAspect = null;
            }
        }

        private void OnHealthChange(float health)
        {
            UpdateCondition();
        }
    }
}
