/*
 * Tutorial action that looks up a scene button by GameObject name and makes its click set the
 * configured tutorial event to the configured status. It does nothing if the name is empty, if
 * GameObject.Find finds no active object with that name, or if the object has no Button.
 */
namespace Tutorial.UGUI {
    using ClientSideTutorials.Scripts.Tutorial.Actions;
    using UnityEngine;
    using UnityEngine.UI;

    public class UGUITutorialActionConfirmDirective : TutorialAction {

        public string confirmationCompleteEventName;
        public bool confirmationCompleteEventStatus;

        public string confirmationButtonName;
        public override void StartAction() {
            if(!string.IsNullOrEmpty(this.confirmationButtonName)) {
                GameObject buttonGo = GameObject.Find(this.confirmationButtonName);
                if(buttonGo != null) {
                    Button confirmButton = buttonGo.GetComponent<Button>();
                    if(confirmButton != null) {
                        // Clears listeners added from code (Inspector-set persistent ones stay),
                        // so running the action again leaves a single handler.
                        confirmButton.onClick.RemoveAllListeners();
                        confirmButton.onClick.AddListener(() => {
                            TutorialEventsCtrl.SetEvent(confirmationCompleteEventName, confirmationCompleteEventStatus);
                        });
                    }
                }
            }
        }
    }
}
