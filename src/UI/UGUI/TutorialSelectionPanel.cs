/*
 * Starts tutorial parts from the tutorial menu. Three public Load methods start fixed parts. The
 * two capture-point buttons send their clicks to OnClickPressed, which starts the button's
 * tutorial only when its level is unlocked and otherwise shows the required level in
 * requiredLabel. The label is hidden whenever the panel is enabled or a Load method runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TutorialSelectionPanel : MonoBehaviour 
    {
        public Text requiredLabel;

        public UIHandler capturePointCombatHandler;

        public UIHandler capturePointRulesHandler;

        private void Awake()
        {
            // Both handlers share one callback. OnClickPressed tells them apart by the menuType of
            // the clicked object's TutorialMenuUIHandler.
            capturePointCombatHandler.onClick += OnClickPressed;
            capturePointRulesHandler.onClick += OnClickPressed;
        }

        private void OnEnable()
        {
            requiredLabel.gameObject.SetActive(false);
        }

        public void LoadDeathMatchCombat()
        {
            requiredLabel.gameObject.SetActive(false);
            TutorialManager.StartTutorialPart(TutorialType.TutorialIntro);
        }

        public void LoadDeathMatchRules()
        {
            requiredLabel.gameObject.SetActive(false);
            TutorialManager.StartTutorialPart(TutorialType.TutorialCapturePointSchematic);
        }


        public void LoadEquipmentAndMenu()
        {
            requiredLabel.gameObject.SetActive(false);
            // The window stack is popped back to its root panel before this tutorial part starts.
            WindowManager.PopToRootPanel();
            TutorialManager.StartTutorialPart(TutorialType.TutorialAbilitiesAndWeapons);
        }

        public void OnClickPressed(GameObject buttonObj)
        {
            TutorialMenuUIHandler buttonHandler = buttonObj.GetComponent<TutorialMenuUIHandler>();
            bool isLockOpen = buttonHandler.LevelUnlocked;
            requiredLabel.gameObject.SetActive(!isLockOpen);
            if (isLockOpen)
            {
                // The combat menu starts the in-game towers and reinforcements tutorial; the rules
                // menu starts the water defense tutorial.
                if (buttonHandler.menuType == TutorialMenuUIHandler.TutorialMenuType.CapturePointCombatType)
                    TutorialManager.StartTutorialPart(TutorialType.TutorialInGameTowersReinforcements);
                else
                {
                    TutorialManager.StartTutorialPart(TutorialType.TutorialGameModeWaterDefenseSchematic);
                }
            }
            else
            {
                // The level shown is one more than GetUnlockLevel. For example, an unlock level of
                // 4 reads "Requires level 5".
                requiredLabel.text = "Requires level " + (buttonObj.GetComponent<TutorialMenuUIHandler>().GetUnlockLevel() + 1);
            }
        }
    }
}
