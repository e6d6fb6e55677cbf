/*
 * Keeps a reinforcement unit near the player unit. Enter captures the player unit as owner, along
 * with the tutorial movable aspect. At most once per UpdateLogicTimeOut, Execute checks the
 * distance to the owner. When it exceeds PursueMaxDistance, the unit is sent to a random point
 * PursueDistance from the owner.
 */
using UnityEngine;
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using ClientSideTutorials.Scripts.Tutorial;

namespace ClientSideTutorials.Scripts.StateMachine.AI {
    public class TutorialReinforcementPursueAIState : AIBaseState<TutorialReinforcementPursueAIStateConfig> {
        private float lastLogicTime;
        private Core.Shared.GameLogic.GameObjects.IGameObject owner;
        private TutorialMovableAspect movableAspect;

        public override void Enter() {
            // MinValue lets the first Execute run its logic at once.
            lastLogicTime = float.MinValue;
            owner = Scripts.Tutorial.Elements.TutorialControlHandler.Instance.Unit;
            movableAspect = (TutorialMovableAspect)ControlledUnit.GetActiveAspect<Core.Shared.GameLogic.Aspects.IMovableAspect>();
        }

        public override void Execute(float delaySinceLastExecute) {
            if (lastLogicTime > Time.time || owner == null || ControlledUnit == null) {
                return;
            }

            lastLogicTime = Config.UpdateLogicTimeOut + Time.time;
            var distance = Vector3.Distance(ControlledUnit.Position, owner.Position);
            if (distance > Config.PursueMaxDistance) {
                movableAspect.SetDestination(RandomizedPointNearPosition(owner.Position), true);
            }
        }

        private Vector3 RandomizedPointNearPosition(Vector3 position) {
            // Random horizontal offset with components in [-0.5, 0.5), normalized and then scaled.
            // For example, (0.3, 0, -0.4) becomes (0.6, 0, -0.8) and, with PursueDistance 4, lands
            // 4 units from the owner. A zero vector normalizes to zero, which gives the owner's
            // own position.
            return position + new Vector3(Random.value - 0.5f, 0, Random.value - 0.5f).normalized * Config.PursueDistance;
        }
    }

    [CreateAssetMenu(menuName = "Configs/AI/Tutorial/TutorialReinforcementPursueAIStateConfig",
        fileName = "TutorialReinforcementPursueAIStateConfig")]
    [System.Serializable]
    public class TutorialReinforcementPursueAIStateConfig : AIStateConfig {
        [SerializeField]
        public float PursueDistance = 4;
        [SerializeField]
        public float PursueMaxDistance = 4;
        [SerializeField]
        public float UpdateLogicTimeOut = 0.5f;

        public override IAIState Create(Core.Shared.GameLogic.GameObjects.IGameObject owner) {
            var state = new TutorialReinforcementPursueAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType() {
            return typeof(TutorialReinforcementPursueAIState);
        }
    }
}
