using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_Reinforcements : TutorialAction
{
    public bool equipReinforcements;
    public string[] reinforcementsToEquip;
    public bool resetReinforcement;

    public override void StartAction()
    {
		// Only logs an error; the reinforcement fields are not used.
		Debug.LogError("REMOVEDDD");
    }
}
