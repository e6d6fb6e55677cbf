/*
 * Mirrors this object's active state into a named tutorial event: enabling sets it true and
 * disabling sets it false, but only while the game is in one of the two tutorial states.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialEvent : MonoBehaviour
{
    public string eventName;

    private void OnEnable()
    {
        if (GameState.activeState != GameState.State.Tutorial_Menu && GameState.activeState != GameState.State.Tutorial)
            return;
        TutorialEventsCtrl.SetEvent(eventName, true);
    }

    private void OnDisable()
    {
        if (GameState.activeState != GameState.State.Tutorial_Menu && GameState.activeState != GameState.State.Tutorial)
            return;
        TutorialEventsCtrl.SetEvent(eventName, false);
    }
}
