/*
 * Represents one step of the tutorial state machine. Activate starts its actions and resets each
 * transition's delay, then the caller polls ExecuteTransitions every frame until it returns the
 * next step.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System.Collections.Generic;
    using Scripts.Tutorial.Actions;
    using UnityEngine;

    public class TutorialStepElement : MonoBehaviour
    {
        [SerializeField]
        private List<TutorialAction> Actions = new List<TutorialAction>();

        [SerializeField]
        private List<TutorialTransition> Transitions = new List<TutorialTransition>();

        /// <summary>
        /// When true, a transition fires as soon as any of its events succeeds; when false, it
        /// needs all of them.
        /// </summary>
        [SerializeField]
        public bool OneToGo = true;

        public void Activate()
        {
            foreach (var tmpAction in this.Actions)
            {
                tmpAction.StartAction();
            }

            foreach (var tmpTransition in this.Transitions)
            {
                tmpTransition.Initialize();
            }
        }

        public TutorialStepElement ExecuteTransitions()
        {
            foreach(var tmpTransition in this.Transitions)
            {
                // A transition still counting down its delay is skipped this frame. Transitions
                // are checked in list order, the first ready one whose condition holds wins, and
                // null means stay on this step.
                if (tmpTransition.CurrentTimeDelay > 0)
                {
                    tmpTransition.CurrentTimeDelay -= Time.deltaTime;
                    continue;
                }

                if (OneToGo)
                {
                    if (tmpTransition.IsAnyEventSucceeed())
                    {
                        return tmpTransition.GetNextTutorialStep();
                    }
                }
                else
                {
                    if (tmpTransition.IsAllEventsSucceeed())
                    {
                        return tmpTransition.GetNextTutorialStep();
                    }
                }
            }

            return null;
        }
    }
}
