/*
 * Tutorial step holding warning messages, each a text paired with a time, plus flags for removing
 * predefined messages and clearing.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UI.UGUI;

public class TutorialAction_InGameWarnings : TutorialAction
{
    [System.Serializable]
    public struct TutorialWarningMessage
    {
        public string text;
        public float time;
    }

    public bool removePredefinedMessages;
    public bool clear;

    public TutorialWarningMessage[] messages;

    public override void StartAction()
    {
    }
}
