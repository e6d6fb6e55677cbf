/*
 * Tutorial step that reports its Key string as a tutorial event through
 * Metrica.ReportEventTutorial.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Core.Metrica;
using UnityEngine;

public class TutorialAction_Metrica : TutorialAction
{
    public string Key;

    public override void StartAction()
    {
        Metrica.ReportEventTutorial(Key);
    }
}
