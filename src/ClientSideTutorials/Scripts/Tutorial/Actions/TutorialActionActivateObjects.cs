/*
 * Applies a list of per-element changes when the step starts: each entry can show or hide a
 * GameObject and enable or disable its Button component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionActivateObjects : TutorialAction
	{
        public static List<GameObject> uiElements = new List<GameObject>();
       
		/// <summary>
		/// A null array makes StartAction do nothing.
		/// </summary>
		public UIElementAction[] ElementActions;

        [System.Serializable]
        public struct UIElementAction
        {
            public string Name;
            public GameObject Element;
            public bool Show, Hide;
            public bool ButtonEnable;
            public bool ButtonDisable;
        }

        public override void StartAction()
        {
            if (ElementActions != null)
            {
                foreach (UIElementAction ac in ElementActions)
                {
                    // Show wins over Hide when both are set, because the hide branch is an else.
                    if (ac.Show)
                    {
                        ShowUIElement(ac.Element, true);
                    }
                    else if (ac.Hide)
                    {
                        ShowUIElement(ac.Element, false);
                    }

                    // With both button flags set the Button ends disabled, since disable runs
                    // second; either flag needs a Button on Element.
                    if (ac.ButtonEnable)
                    {
                        ac.Element.GetComponent<Button>().enabled = true;
                    }
                    if (ac.ButtonDisable)
                    {
                        ac.Element.GetComponent<Button>().enabled = false;
                    }
                }
            }
        }

        private void ShowUIElement(GameObject element, bool show)
        {
            element.SetActive(show);
        }
    }
}
