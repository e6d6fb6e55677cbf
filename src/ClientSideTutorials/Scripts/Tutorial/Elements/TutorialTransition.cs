/*
 * Links one tutorial step to nextStep, guarded by a countdown delay and a set of conditions.
 * Initialize copies timeDelay into CurrentTimeDelay, which TutorialStepElement decrements each
 * frame. The two checks combine the global events with named events looked up in
 * TutorialEventsCtrl against their required values.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class TutorialTransition
    {
        public string Name;

        [SerializeField]
        private float timeDelay = 0;

        public float DummyDelay;
        /// <summary>
        /// Remaining delay in seconds; TutorialStepElement does not evaluate the transition while
        /// this is above zero.
        /// </summary>
        public float CurrentTimeDelay;

        [SerializeField]
        private TutorialStepElement nextStep;

        public List<TutorialGlobalEvent> GlobalEvents = new List<TutorialGlobalEvent>();
        public List<TutorialStep.TransitionEvent> Events = new List<TutorialStep.TransitionEvent>();

        public void Initialize()
        {
            this.CurrentTimeDelay = timeDelay;
        }

        /// <summary>
        /// A transition with no events at all counts as satisfied, so it fires as soon as its delay
        /// runs out.
        /// </summary>
        public bool IsAnyEventSucceeed()
        {
            if (this.GlobalEvents.Count == 0 && this.Events.Count == 0)
            {
                return true;
            }

            foreach (var tmpEvent in this.GlobalEvents)
            {
                if (tmpEvent.IsSucceed())
                {
                    return true;
                }
            }

            foreach (var tmpEvent in this.Events)
            {
                if (TutorialEventsCtrl.CheckEventStatus(tmpEvent.eventName, tmpEvent.requiredValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Also true when both lists are empty; otherwise every global event and every named event
        /// must match its required value.
        /// </summary>
        public bool IsAllEventsSucceeed()
        {
            if (this.GlobalEvents.Count == 0 && this.Events.Count == 0)
            {
                return true;
            }

            foreach (var tmpEvent in this.GlobalEvents)
            {
                if (!tmpEvent.IsSucceed())
                {
                    return false;
                }
            }

            foreach (var tmpEvent in this.Events)
            {
                if (!TutorialEventsCtrl.CheckEventStatus(tmpEvent.eventName, tmpEvent.requiredValue))
                {
                    return false;
                }
            }

            return true;
        }

        public TutorialStepElement GetNextTutorialStep()
        {
            return this.nextStep;
        }
    }
}
