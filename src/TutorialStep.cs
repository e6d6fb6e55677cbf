/*
 * A single step of the tutorial state machine. StartStep runs every start action in list order and
 * logs any exception, so one failing action does not stop the rest; it then records the start
 * time. TutorialSystemCtrl polls UpdateTransitions, which returns the target of the first
 * transition whose delay has passed and whose event conditions all hold. Validate compares
 * startActions with the TutorialAction components found below this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TutorialStep : MonoBehaviour {





    [Serializable]
    public struct TransitionEvent
    {
        public string eventName;
        public bool requiredValue;
    }

    [Serializable]
    public struct TransitionGlobalEvent
    {
        public TutorialEventsCtrl.TutorialGlobalEvents globalEvents;
        public bool requiredValue;
    }

    [Serializable]
    public class TutorialStepTransition
    {
        public float timeDelay;
        public string transitionName;
        public TransitionGlobalEvent[] globalEvents;
        public TransitionEvent[] events;
        public TutorialStep targetStep;

        /// <summary>
        /// All conditions must match, combined as AND. A transition whose two arrays are both empty
        /// passes as soon as its delay has elapsed.
        /// </summary>
        public bool GetEventsStatus()
        {
            foreach (var globalEvent in globalEvents)
            {
                // Global events are checked by the enum member's name, the same key
                // TutorialEventsCtrl seeds and SetEvent writes.
                if (!TutorialEventsCtrl.CheckEventStatus(globalEvent.globalEvents.ToString(), globalEvent.requiredValue))
                {
                    return false;
                }
            }

            foreach (var ev in events)
            {
                if (!TutorialEventsCtrl.CheckEventStatus(ev.eventName, ev.requiredValue))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public TutorialStepTransition[] transitions;

    public List<ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction> startActions = new List<ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction>();

    protected float startTime;
    public void StartStep()
    {
        foreach (var action in startActions)
        {
            try
            {
                action.StartAction();
            }
            catch(System.Exception exc)
            {
                Debug.LogError(exc + Environment.NewLine + exc.StackTrace);
            }
        }
        // Time.time does not change within a frame, so delays count from the frame in which the
        // step started.
        startTime = Time.time;
    }

    public TutorialStep UpdateTransitions()
    {
        // Transitions are checked in array order, and the first one that passes wins even when a
        // later one is also ready.
        foreach (var transition in transitions)
        {
            // For example, with timeDelay 2 and a start at 10.0, the transition is skipped at 11.5
            // and evaluated from 12.0 on.
            if (Time.time - startTime >= transition.timeDelay)
            {
                if (transition.GetEventsStatus())
                {
                    // A passing transition with no targetStep returns null, which the caller
                    // treats as "stay". Later transitions are not checked in that frame.
                    return transition.targetStep;
                }
            }
        }
        return null;
    }

    public void StopStep()
    {

    }

	void Awake () {
	
	}

    void Validate()
    {
        // The default search leaves out inactive objects, so inactive child actions are not
        // compared. A listed action that is inactive is reported as not being a child.
        var actions = GetComponentsInChildren<ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction>();
        foreach (var action in actions)
        {
            if(startActions.IndexOf(action) < 0)
            {
                Debug.LogError("FIND unreferenced action: " + action.name + " in step: " + name);
            }
        }

        foreach (var startAction in startActions)
        {
            var find = false;
            foreach (var action in actions)
            {
                if (startAction == action)
                {
                    find = true;
                }
            }
            if (!find)
            {
                Debug.LogError("FIND referenced action(BUT NOT CHILD): " + startAction.name + " in step: " + name);
            }
        }
    }
}
