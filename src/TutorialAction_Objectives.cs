/*
 * Tutorial step that edits the on-screen objective list through NGUITutorialCtrl's static methods.
 * It first clears everything if asked, then removes the named objectives, then adds new ones with
 * localized text. Because adding comes last, removals never affect objectives this same step
 * creates.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UI.UGUI;

public class TutorialAction_Objectives : TutorialAction 
{
	[System.Serializable]
	public class Objective
    {
		public string uniqueName;
		public string text;
		public List<string> trueEvents = new List<string>();
        public List<string> falseEvents = new List<string>();
    }

    [System.Serializable]
    public class ObjectiveToDestroy
    {
        public string uniqueName;
        public float fadeTime;
    }


	public bool clearAll;
	public Objective[] createObjectives;
    public ObjectiveToDestroy[] removeObjectives;

    public override void StartAction()
	{
		if (clearAll)
			NGUITutorialCtrl.ClearAllObjective();

	    foreach (ObjectiveToDestroy objective in removeObjectives)
	    {
	        // A positive fadeTime fades the objective out over that time. Zero or a negative value
	        // removes it immediately.
	        if (objective.fadeTime > 0)
	            NGUITutorialCtrl.FadeRemoveObjective(objective.uniqueName, objective.fadeTime);
	        else
	            NGUITutorialCtrl.RemoveObjective(objective.uniqueName);
	    }


		foreach (Objective objective in createObjectives)
		{
            // The objective's text field is treated as a localization key, and only the looked-up
            // string reaches the UI.
            string objectiveText = Localization.Get(objective.text, true);
            NGUITutorialCtrl.AddObjective(objective.uniqueName,
                                          objectiveText, objective.trueEvents, objective.falseEvents);
        }
    }
}
