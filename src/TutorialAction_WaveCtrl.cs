/*
 * Serialized settings for controlling wave behaviours in the tutorial. Each nested entry names its
 * target by waveBechaviourName. The top level adds a flag to deactivate all behaviours and a list
 * of behaviour names to activate. Arrays hold the spawn, suspend, kill, set-health and deactivate
 * requests.
 */
using UnityEngine;
using Core.Shared.GameLogic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.Aspects;

public class TutorialAction_WaveCtrl : TutorialAction
{
    [System.Serializable]
    public class SpawnWaveAction
    {
        public string waveBechaviourName;
    }
    [System.Serializable]
    public class SuspendEnemiesAction
    {
        public string waveBechaviourName;
        public bool suspend;
    }
    [System.Serializable]
    public class KillAllWaveAction
    {
        public string waveBechaviourName;
    }
    [System.Serializable]
    public struct DeactivateBehaviorAction
    {
        public string waveBechaviourName;
        /// <summary>
        /// These two settings ride along with a deactivate request and cover enemies that already
        /// exist.
        /// </summary>
        public bool suspendExistingEnemies;
        public bool killExistingEnemies;
    }
    [System.Serializable]
    public struct SetEnemiesHealth
    {
        public string waveBechaviourName;
        public float health;

    }
    public bool deactivateAllBechaviours;
    public string[] activateBechaviuors;
    public SpawnWaveAction[] spawnWave;
    public SuspendEnemiesAction[] suspendWaves;
    public KillAllWaveAction[] killWaves;
    public SetEnemiesHealth[] setHealth;
    public DeactivateBehaviorAction[] deactivateBehaviors;
	public override void StartAction ()
    {
		Debug.LogError("REMOVED");
	}
}
