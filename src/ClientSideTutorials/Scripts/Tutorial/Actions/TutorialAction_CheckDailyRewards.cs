/*
 * Tutorial step that, when started, asks the daily rewards window to check rewards after a delay
 * of 0.666.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_CheckDailyRewards : TutorialAction
    {
        public override void StartAction()
        {
            WindowManager.GetWindow<DailyRewardsPanel>().CheckDailyRewardsWithDelay(0.666f);
        }
    }
}
