/*
 * Points the colonel's move-to-point AI state at a scene transform through its static
 * TargetTransform, shared by every instance of that state.
 */
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialActionSetColonelLogic : TutorialAction
    {
        [SerializeField] private UnityEngine.Transform destinationTransform;
        public override void StartAction()
        {
            ClientSideTutorials.Scripts.StateMachine.AI.ColonelMoveToPointAIState.TargetTransform = destinationTransform;
        }
    }

}
