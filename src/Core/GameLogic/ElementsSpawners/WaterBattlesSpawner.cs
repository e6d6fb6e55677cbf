/*
 * Holds inspector-set settings for spawning water bottles: object configs for the spawn timer, the
 * bottle and the dropped bottle, a start delay, and a list of spawn positions, each with its own
 * respawn time. The search constants and mask id are plain values with no logic around them in the
 * class.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.DeathMatch;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

namespace Core.GameLogic.ElementsSpawners
{
    public class WaterBattlesSpawner : MonoBehaviour
    {
        private const int MaxDistanceRadiusRaycast = 12;
        private const int SearchingRadiusStep = 5;
        private const int MaxSearchingRadiusStepsCount = 10;
        
        [SerializeField] public GameObjectConfig WaterSpawnTimerConfig;
        [SerializeField] public GameObjectConfig WaterBattleConfig;
        [SerializeField] public GameObjectConfig WaterBattleDroppedConfig;
        [SerializeField] private float startSpawnDelay;

        [SerializeField, UsedImplicitly] private WaterBottleSpawnElement[] spawns;

        private int MaskId = 1;
    }

    [System.Serializable]
    public class WaterBottleSpawnElement
    {
        [SerializeField] public Transform SpawnPosition;
        /// <summary>
        /// Seconds before this point spawns again; new inspector entries start at 5.
        /// </summary>
        public float RespawnTime = 5f;
    }
}
