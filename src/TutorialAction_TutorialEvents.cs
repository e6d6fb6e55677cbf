/*
 * Writes named boolean flags into TutorialEventsCtrl when its step starts, optionally clearing
 * every flag to false first. Later TutorialStep transitions read these flags.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_TutorialEvents : TutorialAction
{
    [System.Serializable]
    public class EventAction
    {
        public TutorialEventsCtrl.TutorialGlobalEvents globalEvent;
        public string eventName;
        public bool value;
    }

    public EventAction[] setEvents;
    public bool resetAllEventToFalse;
    public override void StartAction()
    {
        // The reset runs before the writes below, so the values this action sets are the ones that
        // remain.
        if (resetAllEventToFalse)
        {
            TutorialEventsCtrl.ResetAllToFalse();
        }
        foreach (var action in setEvents)
        {
            // A custom eventName takes precedence over globalEvent when both are filled in.
            if (!string.IsNullOrEmpty(action.eventName))
            {
                TutorialEventsCtrl.SetEvent(action.eventName, action.value);
            }
            else if (action.globalEvent != TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_NaN)
            {
                // The enum member's name is the key, which is the same string TutorialStep uses
                // when it checks a global-event condition.
                TutorialEventsCtrl.SetEvent(action.globalEvent.ToString(), action.value);
            }
            else
            {
                // Reached when the entry has neither a name nor a global event other than
                // GlobalEvent_NaN.
                Debug.LogError("EMPTY EVENT!");
            }
        }
    }
}
