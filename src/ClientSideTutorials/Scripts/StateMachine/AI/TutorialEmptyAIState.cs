/*
 * An AI state whose Enter and Execute do nothing, giving the state machine an idle option,
 * together with the config asset that creates and initializes it.
 */
using UnityEngine;
using UnityEngine.AI;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.GameObjects;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
    public class TutorialEmptyAIState : AIBaseState<TutorialEmptyAIStateConfig>
	{

		public override void Enter()
        {
		}

        public override void Execute(float delaySinceLastExecute)
        {
		}
	}

	[CreateAssetMenu(menuName = "Configs/AI/Tutorial/TutorialEmptyAIStateConfig", fileName = "EmptyState")]
	[System.Serializable]
	public class TutorialEmptyAIStateConfig : AIStateConfig
	{
		[SerializeField]
		public float StoppingDistance;

        /// <summary>
        /// Each call returns a new state bound to this config through Initialize.
        /// </summary>
        public override IAIState Create(IGameObject owner)
        {
			var state = new TutorialEmptyAIState();
			state.Initialize(this);
			return state;
        }

        public override System.Type GetObjectType()
        {
			return typeof(TutorialEmptyAIState);
		}
	}
}
