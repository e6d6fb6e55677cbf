/*
 * Tutorial step that can switch the game to its frontend launch state and then mark a chosen
 * tutorial part as finished. The frontend switch runs first.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_GameState : TutorialAction 
{
    public bool setFrontendState;

    [SerializeField]
    protected bool finishTutorialPart;
    [SerializeField]
    protected TutorialType finishTutorialType;

    public override void StartAction()
    {
        if (setFrontendState)
        {
            GameState.OnLaunchFrontend();
        }
        if (finishTutorialPart)
            TutorialManager.FinishTutorialPart(finishTutorialType, false);
    }
}
