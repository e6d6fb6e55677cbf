/*
 * Tutorial step that, when loadMenu is set, leaves the current scene through the scenes manager's
 * exit-to-menu call.
 */
using static Core.Client;
using UnityEngine;

public class TutorialAction_LevelLoader : ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction 
{
    public bool loadMenu;

    public override void StartAction()
    {
        if(loadMenu)
            ScenesManager.ExitToMenu();
    }
}
