/*
 * Makes a reinforcement unit attack the player's target or a nearby enemy while staying close to
 * the player. CanEnterSpecific runs at most once per second. It first adopts the player's fire
 * control target, otherwise searches within AttackDistance using the unit's own gun targeting
 * config, and subscribes to the target's destroy event. Execute leaves when the target is
 * destroyed or the player is too far away. Otherwise, once per second, it fires or moves to a
 * point StayDistance short of the target. Release clears the target and stops firing.
 */
using UnityEngine;
using ClientSideTutorials.Aspects;
using Core.Configs.TargetingSystem;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;
using ClientSideTutorials.Scripts.Tutorial;

namespace ClientSideTutorials.Scripts.StateMachine.AI {
    public class TutorialReinforcementAttackTargetAIState : AIBaseState<TutorialReinforcementAttackTargetAIStateConfig> {
        private float enterUpdate;
        private IGameObject activeTarget;
        private float updateDelay;
        private TutorialMovableAspect movableAspect;
        private TutorialFireControlAspect fireAspect;

        protected override bool CanEnterSpecific() {
            if (Time.time < enterUpdate) {
                return false;
            }

            enterUpdate = Time.time + 1;
            // The player's current target takes priority over the unit's own search. The cast
            // assumes the player unit's fire control is the tutorial implementation.
            var currentTarget = ((TutorialFireControlAspect)Scripts.Tutorial.Elements.TutorialControlHandler.Instance.Unit.GetActiveAspect<IFireControlAspect>()).ActiveTarget;
            if (currentTarget != null) {
                activeTarget = currentTarget;
                activeTarget.OnDestroy += OnTargetDestroy;
                return true;
            }

            // The null-conditional chain yields null if the unit, aspect, gun, gun config or
            // targeting config is missing, and a null result skips the search.
            var targetingConfig = ControlledUnit?.GetActiveAspect<IFireControlAspect>()?.ActiveGun?.GunConfig?.TargetingConfig;
            if (targetingConfig != null) {
                var result = targetingConfig.FindTargetForTutorial(
                    ControlledUnit,
                    ControlledUnit.GetActiveAspect<IFaceDirectionAspect>().FaceDirection,
                    Config.AttackDistance
                );

                if (result != null) {
                    activeTarget = result.Target;
                    activeTarget.OnDestroy += OnTargetDestroy;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the subscription made on entry before exiting. Execute also calls this when it
        /// leaves for other reasons, so the handler is detached on those paths too.
        /// </summary>
        private void OnTargetDestroy(IGameObject gameObject)
        {
            gameObject.OnDestroy -= OnTargetDestroy;
            Exit();
        }

        public override void Enter()
        {
            // MinValue makes the first Execute act immediately instead of waiting one second.
            updateDelay = float.MinValue;
            var movAspect = ControlledUnit.GetActiveAspect<IMovableAspect>();
            if (movAspect != null) {
                movableAspect = (TutorialMovableAspect)movAspect;
            }
            fireAspect = (TutorialFireControlAspect)ControlledUnit.GetActiveAspect<IFireControlAspect>();
        }

        public override void Execute(float delaySinceLastExecute)
        {
            if(activeTarget.IsDestroyed) {
                OnTargetDestroy(activeTarget);
                Exit();
                return;
            }

            // Distance is measured to the player, not the target, so the unit breaks off once the
            // player is more than LeaveStateToPursueOwnerDistance away.
            var distanceToPlayer = Vector3.Distance(Scripts.Tutorial.Elements.TutorialControlHandler.Instance.Unit.Position, ControlledUnit.Position);
            if(distanceToPlayer > Config.LeaveStateToPursueOwnerDistance) {
                OnTargetDestroy(activeTarget);
                Exit();
                return;
            }

            if (updateDelay > Time.time) {
                return;
            }

            updateDelay = Time.time + 1;
            var distanceToTarget = Vector3.Distance(ControlledUnit.Position, activeTarget.Position);
            if(distanceToTarget > Config.AttackDistance) {
                fireAspect.IsFiring = false;
                var direction = (activeTarget.Position - ControlledUnit.Position).normalized;
                if (movableAspect != null) {
                    // For a target at (10,0,0), the unit at the origin and StayDistance 3:
                    // direction (1,0,0), destination (7,0,0).
                    movableAspect.SetDestination(activeTarget.Position - direction * Config.StayDistance, true);
                }
            } else {
                fireAspect.IsFiring = true;
            }
        }

        public override void Release() {
            activeTarget = null;
            fireAspect.IsFiring = false;
        }
    }

    [CreateAssetMenu(menuName = "Configs/AI/Tutorial/TutorialReinforcementAttackTargetAIStateConfig",
        fileName = "TutorialReinforcementAttackTargetAIStateConfig")]
    [System.Serializable]
    public class TutorialReinforcementAttackTargetAIStateConfig : AIStateConfig {
        /// <summary>
        /// Range within which the unit fires; it is also the search range for the unit's own target
        /// search.
        /// </summary>
        public float AttackDistance = 4;
        public float StayDistance = 3;
        public float LeaveStateToPursueOwnerDistance = 8;

        public override IAIState Create(IGameObject owner) {
            var state = new TutorialReinforcementAttackTargetAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType() {
            return typeof(TutorialReinforcementAttackTargetAIState);
        }
    }
}
