/*
 * Updates the tutorial objectives and optionally replays an animation when the step starts. Work
 * runs in a fixed order: animation, optional full clear, removals, then additions with localized
 * text.
 */
using System.Collections.Generic;
using Tutorial.UGUI;
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionObjectives : TutorialAction
	{
        [SerializeField] private Animator animator;
        [SerializeField] private string animationName;
        [SerializeField] private bool activateAnimator = true;
        public bool ClearAll;
		/// <summary>
		/// Both arrays are iterated without null checks, so they must be set, even if empty.
		/// </summary>
		public Objective[] CreateObjectives;
		public ObjectiveToDestroy[] RemoveObjectives;

        [System.Serializable]
        public class Objective
        {
            public string UniqueName;
            public string Text;
            public List<string> TrueEvents = new List<string>();
            public List<string> FalseEvents = new List<string>();
        }

        [System.Serializable]
        public class ObjectiveToDestroy
        {
            public string UniqueName;
            public float FadeTime;
        }

        public override void StartAction()
        {
            if (animator != null)
            {
                if (activateAnimator)
                {
                    // Activated before Play because an Animator on an inactive GameObject does not
                    // play.
                    animator.gameObject.SetActive(true);
                }
                // Layer -1 and normalized time 0 restart the named state from its beginning on
                // every call.
                animator.Play(animationName, -1, 0f);             
            }
            if(ClearAll)
			{
				UGUITutorialCtrl.ClearAllObjective();
			}
			
			foreach(var remove in RemoveObjectives)
			{
				// A positive FadeTime fades the objective out; zero or negative removes it at
				// once.
				if(remove.FadeTime > 0)
				{
					UGUITutorialCtrl.FadeRemoveObjective(remove.UniqueName, remove.FadeTime);
				}
				else
				{
					UGUITutorialCtrl.RemoveObjective(remove.UniqueName);
				}
			}
					
			
			foreach(var create in CreateObjectives)
			{
				// Text holds a localization key; the localized string is what is shown.
				string finalText = Localization.Get(create.Text);
				UGUITutorialCtrl.AddObjective(create.UniqueName, finalText, create.TrueEvents, create.FalseEvents);
			}	
		}
	}
}
