using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using GameAnalyticsSDK;

public class TutorialAction_Statistic : TutorialAction
{
    public bool submitEvent;
    public string eventName;
    public bool timeAsParametr;

    public TutorialAction_Statistic()
    {
    }

    public override void StartAction()
    {
    if(!submitEvent)
        return;

    // Sends total in-game time as the event value. Otherwise the event goes with no value.
    if(timeAsParametr)
        GameAnalytics.NewDesignEvent(eventName, Core.Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime);
    else
        GameAnalytics.NewDesignEvent(eventName);
    }
}
