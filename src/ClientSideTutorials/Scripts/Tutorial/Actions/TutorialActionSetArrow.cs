/*
 * Shows or hides the tutorial arrow aimed at destinationTransform's position; the transform is
 * read even when hiding, so it must be assigned.
 */
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialActionSetArrow : TutorialAction
    {
        [SerializeField] private bool state;
        
        [SerializeField] public Transform destinationTransform;

        public override void StartAction()
        {
            TutorialArrowController.Instance.SetState(state, destinationTransform.position);
        }

    }
}
