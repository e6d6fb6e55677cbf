/*
 * Makes a unit hunt down and shoot a target found by a targeting search. CanEnterSpecific is
 * throttled by CheckEnterStateDelay and stores the target it finds. Enter caches the fire control
 * and movement aspects that Execute drives. Each Execute leaves when the target is gone or beyond
 * LeaveStateDistance, and fires while within AttackDistance. Otherwise it stops firing and
 * re-issues a chase destination at most once per StateUpdateDelay. Release drops the target, so
 * the next entry must search again.
 */
using UnityEngine;
using ClientSideTutorials.Aspects;
using Core.Configs.TargetingSystem;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;

namespace ClientSideTutorials.Scripts.StateMachine.AI {
    public class TutorialAttackAndPursueTargetAIState : AIBaseState<TutorialAttackAndPursueTargetAIStateConfig> {
        private float lastCheckTime;
        private float lastUpdateTime;
        private IGameObject activeTarget;
        private TutorialFireControlAspect fireControlAspect;
        private IMovableAspect movableAspect;

        protected override bool CanEnterSpecific() {
            // Time.time below lastCheckTime means the last search was too recent; e.g. with a 0.5
            // delay, a check at 3.0 blocks new checks until 3.5.
            if (Time.time < lastCheckTime || ControlledUnit == null) {
                return false;
            }
            lastCheckTime = Time.time + Config.CheckEnterStateDelay;

            var faceDirectionAspect = ControlledUnit.GetActiveAspect<IFaceDirectionAspect>();
            if (faceDirectionAspect == null) {
                return false;
            }

            // The search uses the unit's current facing and the base search range from the
            // targeting config. A hit is kept as activeTarget for Execute.
            var result = Config.TargetingConfig.FindTargetForTutorial(
                ControlledUnit,
                faceDirectionAspect.FaceDirection,
                Config.TargetingConfig.SearchRange.BaseValue
            );

            if (result != null) {
                activeTarget = result.Target;
                return true;
            }

            return false;
        }

        public override void Enter() {
            if (ControlledUnit == null) {
                Exit();
                return;
            }

            // The cast assumes the tutorial fire control implementation, which exposes IsFiring.
            fireControlAspect = (TutorialFireControlAspect) ControlledUnit.GetActiveAspect<IFireControlAspect>();
            movableAspect = ControlledUnit.GetActiveAspect<IMovableAspect>();
        }

        public override void Execute(float delaySinceLastExecute) {
            if (activeTarget == null || ControlledUnit == null) {
                Exit();
                return;
            }

            var distance = Vector3.Distance(activeTarget.Position, ControlledUnit.Position);
            if (distance > Config.LeaveStateDistance) {
                Exit();
                return;
            }

            // With AttackDistance 3 and LeaveStateDistance 6: at distance 7 the state exits, at 5
            // firing stops and the unit chases, and at 2 it fires.
            if (distance > Config.AttackDistance) {
                fireControlAspect.IsFiring = false;
            } else {
                // On the first execution in range, the unit is sent to its own position, which
                // halts it before firing starts. Later executions only keep firing.
                if (!fireControlAspect.IsFiring) {
                    movableAspect.SetDestination(ControlledUnit.Position, true);
                }
                fireControlAspect.IsFiring = true;
                return;
            }

            // The chase destination is refreshed at most once per StateUpdateDelay rather than on
            // every execution.
            if (Time.time < lastUpdateTime) {
                return;
            }

            lastUpdateTime = Time.time + Config.StateUpdateDelay;
            movableAspect.SetDestination(activeTarget.Position, true);
        }

        public override void Release() {
            activeTarget = null;
        }
    }

    [CreateAssetMenu(menuName = "Configs/AI/Tutorial/TutorialAttackAndPursueTargetAIStateConfig",
        fileName = "TutorialAttackAndPursueTargetAIStateConfig")]
    [System.Serializable]
    public class TutorialAttackAndPursueTargetAIStateConfig : AIStateConfig {
        /// <summary>
        /// If this is not above AttackDistance, no distance both keeps the state running and
        /// triggers chasing.
        /// </summary>
        [SerializeField]
        public float LeaveStateDistance = 6.0f;

        [SerializeField]
        public float AttackDistance;

        [SerializeField]
        public TargetingConfig TargetingConfig;

        [SerializeField]
        public float CheckEnterStateDelay = 0.5f;

        [SerializeField]
        public float StateUpdateDelay = 0.1f;

        public override IAIState Create(IGameObject owner) {
            var state = new TutorialAttackAndPursueTargetAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType() {
            return typeof(TutorialAttackAndPursueTargetAIState);
        }
    }
}
