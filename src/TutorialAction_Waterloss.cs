/*
 * Serialized settings for waterloss points in the tutorial. There are flags, each paired with a
 * point value to set or add for the player or the enemy team, plus a finish-after-ticks count. A
 * list of named save and load requests goes with a snapshot store that all instances share.
 */
using UnityEngine;
using Core.Shared.GameLogic;
using UI.UGUI;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;

public class TutorialAction_Waterloss : TutorialAction
{
    private class WaterlossState
    {
        public int localPlayerWaterPoints;
        public int enemyWaterPoints;
    }
    [System.Serializable]
    public struct WaterlossStateAction
    {
        public string waterlossStateId;
        public bool saveWaterlossState;
        public bool loadWaterlossState;
    }

    public bool enableWaterloss;
    public int enemyTeamId = 1;
    public List<WaterlossStateAction> waterlossStateActions = new List<WaterlossStateAction>();

    public bool forceSetPointsToPlayer;
    public int playerPoints;

    public bool forceSetPointsToEnemy;
    public int enemyPoints;

    public bool forceAddPointsToPlayer;
    public int addPlayerPoints;

    public bool forceAddPointsToEnemy;
    public int addEnemyPoints;

    public bool finishGameInNextTicksCount;
    public int remainingTicksCount;

    /// <summary>
    /// Static and keyed by waterlossStateId, so a snapshot outlives the action instance that
    /// created it.
    /// </summary>
    private static Dictionary<string, WaterlossState> waterlossStates = new Dictionary<string, WaterlossState>();

    public override void StartAction()
    {
		Debug.LogError("REMOVEDDD");
    }
}
