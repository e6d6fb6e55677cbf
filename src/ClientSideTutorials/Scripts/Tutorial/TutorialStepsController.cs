/*
 * Drives the tutorial step sequence: Start activates the first active child's TutorialStepElement,
 * and Update polls that step every frame, activating whichever step its transitions return.
 */
namespace ClientSideTutorials.Scripts.Tutorial
{
    using UnityEngine;
    using Elements;

    public class TutorialStepsController : MonoBehaviour
    {
        private TutorialStepElement stepElement;

        private void Start()
        {
            // Inactive children are skipped, and the loop stops at the first active child even
            // when it has no step component, leaving no step selected.
            foreach (Transform child in this.transform)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                var firstStep = child.GetComponent<TutorialStepElement>();
                if (firstStep != null)
                {
                    this.ActivateStep(firstStep);
                }

                break;
            }
        }

        private void ActivateStep(TutorialStepElement newStepElement)
        {
            this.stepElement = newStepElement;
            this.stepElement.Activate();
        }

        public void Update()
        {
            var tmpStep = this.stepElement.ExecuteTransitions();
            if (tmpStep != null)
            {
                this.ActivateStep(tmpStep);
            }
        }
    }
}
