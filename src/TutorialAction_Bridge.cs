/*
 * Tutorial step listing bridge actions, each keyed by a capture point name with open, save-state
 * and load-state flags.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using SolleTia.BackEnd;
using UnityEngine;

public class TutorialAction_Bridge : TutorialAction
{
    [System.Serializable]
    public class BridgeAction
    {
        public string bridgeCapturePointName;
        public bool openBridge;
        public bool saveState;
        public bool loadState;
    }

    public List<BridgeAction> actions = new List<BridgeAction>();

    /// <summary>
    /// Static, so every instance of this action shares one dictionary rather than keeping its own.
    /// </summary>
    static Dictionary<string, object[]> savedState = new Dictionary<string, object[]>();

    public override void StartAction()
    {
    }
}
