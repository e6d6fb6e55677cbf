/*
 * Invokes the UnityEvent set on the component when the step starts; a null event is skipped.
 */
using UnityEngine.Events;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_CallMethod : TutorialAction
    {
        public override void StartAction()
        {
            action?.Invoke();
        }
        
        public UnityEvent action;
    }
}
