/*
 * Re-checks the condition when the target raises OnDestroy. A null target subscribes nothing, so
 * no update ever comes.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Re-evaluates the condition when the target is destroyed.
    /// </summary>
    public class DestroyConditionMonitor : ConditionMonitor<DestroyConditionMonitorConfig>
    {
        private IGameObject watchedTarget;

        public DestroyConditionMonitor(DestroyConditionMonitorConfig config) : base(config)
        {
        }

        protected override void StartMonitoring()
        {
            // The subscribed object is kept apart from Target so Stop unsubscribes from exactly
            // that object.
            watchedTarget = Target;
            if (watchedTarget != null)
            {
                watchedTarget.OnDestroy += OnTargetDestroy;
            }
        }

        protected override void StopMonitioring()
        {
            if (watchedTarget != null)
            {
                watchedTarget.OnDestroy -= OnTargetDestroy;
                watchedTarget = null;
            }
        }

        /// <summary>
        /// The destroyed object passed in is ignored; the config's condition is read again.
        /// </summary>
        private void OnTargetDestroy(IGameObject target)
        {
            UpdateCondition();
        }
    }
}
