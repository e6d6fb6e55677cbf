/*
 * Sends the configured tutorial event and value when clicked; with no event name it only logs.
 */
using UnityEngine;

public class UITutorialButton : MonoBehaviour {
    public string onClickEvent;
    public bool onClickValue = true;

    public void OnClick()
    {
        if (string.IsNullOrEmpty(onClickEvent))
        {
            Debug.Log("onClickEvent - is empty!");
            return;
        }
        TutorialEventsCtrl.SetEvent(onClickEvent, onClickValue);
    }
}
