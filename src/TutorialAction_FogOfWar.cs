using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutorialAction_FogOfWar : TutorialAction
{
    public bool removeFogOfWar;

    /// <summary>
    /// removeFogOfWar is not read, so this action does nothing.
    /// </summary>
    public override void StartAction()
    {
	}
}
