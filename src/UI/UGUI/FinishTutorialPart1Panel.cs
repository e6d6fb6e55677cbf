/*
 * When shown, displays the schematic tutorial button and the title only if the tutorial part is
 * not yet passed. After transitionDelay real-time seconds it either finishes that part and
 * processes tutorials, or exits to the menu if the part was already passed. Real time is used so a
 * lowered time scale does not stretch the wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.UGUI
{
    public class FinishTutorialPart1Panel : MonoBehaviour
    {
        public GameObject schematicTutorBtn;
        public GameObject titleLabel;
        public TutorialType tutorialType;
        public float transitionDelay = 1.5f;
        private void OnEnable()
        {
            schematicTutorBtn.SetActive(!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType));
            titleLabel.SetActive(!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType));
            // Each enable starts a new delayed transition.
            StartCoroutine(DelayedStartTutorPart3());
        }

        protected IEnumerator DelayedStartTutorPart3()
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(transitionDelay));
            
            // The passed state is checked again after the wait rather than reused from OnEnable.
            if (!TutorialManager.IsTutorialPartAlreadyPassed(tutorialType))
            {
                TutorialManager.FinishTutorialPart(tutorialType, false);
                TutorialManager.ProcessTutorials();
            }
            else
            {
                Core.Client.ScenesManager.ExitToMenu();
            }

            StopCoroutine(DelayedStartTutorPart3());
        }
    }
}
