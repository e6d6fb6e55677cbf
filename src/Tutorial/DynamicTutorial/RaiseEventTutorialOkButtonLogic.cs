/*
 * Button action that asks the controller to raise the configured step of the configured tutorial,
 * subject to that tutorial's eligibility check.
 */
using UnityEngine;
using static Core.SharedSingletons;

namespace Tutorial.DynamicTutorial
{
    public class RaiseEventTutorialOkButtonLogic : TutorialOkButtonLogic
    {
        [SerializeField] private DynamicTutorialType tutorialType;
        [SerializeField] private DynamicTutorialStepType stepType;

        public override void Execute()
        {
            DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(tutorialType, stepType);
        }
    }
}
