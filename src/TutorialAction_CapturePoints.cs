/*
 * Tutorial step whose inspector array lists capture point changes. Each entry names its point by
 * unique name and carries lock and unlock flags, a capture percent, capture speed values, a
 * behaviours toggle and a flag for killing spawned units.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;

public class TutorialAction_CapturePoints : TutorialAction
{
    [System.Serializable]
    public class CPAction
    {
        public string CPUniqueName;

        public bool unlock;
        public bool lockIt;

        public bool setPercent;
        public float percent;

        public int whoCaptureThisPercent;

        public bool setPlayerCapturingSpeed;
        public float playerCapturingSpeed;

        public bool setMaxCapturingSpeed;
        public float maxCapturingSpeed;

        public bool setEnableAllBehaviors;
        public bool enableAllBehaviors;

        public bool killAllSpawnedUnits;
    }

    public CPAction[] points;

    public override void StartAction()
    {
    }
}
