/*
 * Re-checks a condition each time the target's collision aspect reports something entering or
 * leaving whose layer is in the config's mask. StartMonitoring subscribes to either the
 * game-object events or the plain Unity object events, as ObjectsType selects, and only to enter,
 * exit or both as the detection type says. StopMonitioring removes the handlers from all four
 * events and forgets the aspect.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Re-evaluates the condition when something on the config's layers enters or leaves the
    /// target's collision, as the config's detection type says.
    /// </summary>
    public class CollisionConditionMonitor : ConditionMonitor<CollisionConditionMonitorConfig>
    {
        private ICollisionAspect collisionAspect;

        public CollisionConditionMonitor(CollisionConditionMonitorConfig config) : base(config)
        {
        }

        /// <summary>
        /// Any detection type other than OnExit watches entering and any other than OnEnter watches
        /// leaving, so a type that is neither watches both.
        /// </summary>
        private bool WatchEnter => Config.DetectionType != CollisionConditionMonitorDetectionType.OnExit;

        private bool WatchExit => Config.DetectionType != CollisionConditionMonitorDetectionType.OnEnter;

        protected override void StartMonitoring()
        {
            // Without a target or a collision aspect nothing is subscribed and the condition never
            // updates.
            collisionAspect = Target?.GetActiveAspect<ICollisionAspect>();
            if (collisionAspect == null)
            {
                return;
            }

            if (Config.ObjectsType == CollisionConditionMonitorObjectsType.GameObjects)
            {
                if (WatchEnter) collisionAspect.OnGameObjectEnter += OnGameObjectCollision;
                if (WatchExit) collisionAspect.OnGameObjectExit += OnGameObjectCollision;
            }
            else
            {
                if (WatchEnter) collisionAspect.OnObjectEnter += OnObjectCollision;
                if (WatchExit) collisionAspect.OnObjectExit += OnObjectCollision;
            }
        }

        protected override void StopMonitioring()
        {
            if (collisionAspect == null)
            {
                return;
            }

            collisionAspect.OnGameObjectEnter -= OnGameObjectCollision;
            collisionAspect.OnGameObjectExit -= OnGameObjectCollision;
            collisionAspect.OnObjectEnter -= OnObjectCollision;
            collisionAspect.OnObjectExit -= OnObjectCollision;
            collisionAspect = null;
        }

        private void OnGameObjectCollision(IGameObject other)
        {
            if (other != null && IsOnLayer(other.gameObject))
            {
                UpdateCondition();
            }
        }

        private void OnObjectCollision(UnityEngine.GameObject other)
        {
            if (other != null && IsOnLayer(other))
            {
                UpdateCondition();
            }
        }

        private bool IsOnLayer(UnityEngine.GameObject other)
        {
            // Bit test against the mask: an object on layer 8 gives 1 << 8 = 256, which is found
            // only when the mask's value has that bit set.
            return (Config.CollisionLayerMask.value & (1 << other.layer)) != 0;
        }
    }
}
