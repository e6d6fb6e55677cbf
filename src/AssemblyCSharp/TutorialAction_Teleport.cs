/*
 * Tutorial action run through StartAction by a TutorialStep, configured by one serialized flag,
 * playTeleportAnimation.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

namespace AssemblyCSharp
{
    public class TutorialAction_Teleport : TutorialAction
    {
        public bool playTeleportAnimation;
        public override void StartAction()
        {
            if (playTeleportAnimation)
            {
            }
        }
    }
}
