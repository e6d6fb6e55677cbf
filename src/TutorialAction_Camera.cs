/*
 * Tutorial step holding camera settings: player and tactic mode toggles, a look-at target with an
 * instant option, and flags to remove or restore a constraint.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_Camera : TutorialAction
{
    public bool enablePlayerMode;
    public bool disablePlayerMode;
    
    public bool enableTacticMode;
    public bool disableTacticMode;


    public bool lookAt;
    public bool instantLookAt;
    public Transform lookAtPoint;

    public bool removeConstaint;
    public bool restoreConstaint;

    private GameObject _savedConstrain;

    public override void StartAction()
    {
    }
}
