/*
 * Tutorial step whose start only writes an error to Unity's debug log.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UI.UGUI;

public class TutoriAction_Talents : TutorialAction {

    public override void StartAction()
    {
		Debug.LogError("REMOVED");
    }
}
