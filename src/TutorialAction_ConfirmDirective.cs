/*
 * Tutorial step that rewires a scene button by writing an event name and a true/false value into
 * its UITutorialButton.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UI.UGUI;

public class TutorialAction_ConfirmDirective : TutorialAction
{
    public string confirmationCompleteEventName;
    public bool confirmationCompleteEventStatus;
    public string confirmationButtonName;

    public override void StartAction()
    { 
        // Each lookup is guarded. An empty name, no object with that name, or no UITutorialButton
        // on it leaves everything unchanged and logs nothing.
        if (!string.IsNullOrEmpty(confirmationButtonName))
        {
            var confirmCtrl = GameObject.Find(confirmationButtonName);
            if (confirmCtrl != null)
            {
                var button = confirmCtrl.GetComponent<UITutorialButton>();
                if (button != null)
                {
                    button.onClickEvent = confirmationCompleteEventName;
                    button.onClickValue = confirmationCompleteEventStatus;
                }
            }
        }
    }
}
