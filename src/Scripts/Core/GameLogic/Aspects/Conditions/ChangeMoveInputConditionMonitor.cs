/*
 * Re-evaluates its condition each time the target's control aspect reports a change in move input.
 * Monitoring starts and stops by adding and removing the same handler. A target without a control
 * aspect gets no subscription.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public class ChangeMoveInputConditionMonitor : ConditionMonitor<ChangeMoveInputConditionMonitorConfig>
    {
        public ChangeMoveInputConditionMonitor(ChangeMoveInputConditionMonitorConfig config) : base(config)
        {
        }

        protected override void StartMonitoring()
        {
            IControlAspect controlAspect = Target?.GetActiveAspect<IControlAspect>();
            if (controlAspect == null)
            {
                return;
            }

            controlAspect.OnChangeMoveInput += OnChangeMoveInput;
        }

        protected override void StopMonitioring()
        {
            IControlAspect controlAspect = Target?.GetActiveAspect<IControlAspect>();
            if (controlAspect == null)
            {
                return;
            }

            controlAspect.OnChangeMoveInput -= OnChangeMoveInput;
        }

        /// <summary>
        /// Ignores the new input value; UpdateCondition does the actual evaluation.
        /// </summary>
        private void OnChangeMoveInput(bool value)
        {
            UpdateCondition();
        }
    }
}
