/*
 * Re-checks the condition whenever the target's active death aspect raises OnDeath; the victim and
 * killer are ignored and the config decides the result. A target without a death aspect never
 * triggers an update.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Re-evaluates the condition when the target dies.
    /// </summary>
    public class DeathConditionMonitor : ConditionMonitor<DeathConditionMonitorConfig>
    {
        private IDeathAspect deathAspect;

        public DeathConditionMonitor(DeathConditionMonitorConfig config) : base(config)
        {
        }

        protected override void StartMonitoring()
        {
            deathAspect = Target?.GetActiveAspect<IDeathAspect>();
            if (deathAspect != null)
            {
                deathAspect.OnDeath += OnDeath;
            }
        }

        protected override void StopMonitioring()
        {
            if (deathAspect != null)
            {
                deathAspect.OnDeath -= OnDeath;
                // Clearing the reference makes a repeated stop do nothing.
                deathAspect = null;
            }
        }

        private void OnDeath(IGameObject victim, IGameObject killer)
        {
            UpdateCondition();
        }
    }
}
