/*
 * Toggles a set of minimap objects to match whether a boss is spawned. Update polls for the
 * spawner object by config until it exists. It then subscribes to the spawner's spawned-state and
 * destroy events, disables itself to stop polling and applies the current state. Destruction
 * unsubscribes and re-enables polling for a new spawner.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap
{
    public class UIMinimapBossIndicator : MonoBehaviour
    {
        [SerializeField] private GameObjectConfig bossSpawnerConfig;
        [SerializeField] private GameObject[] indicators;
      
        private IBossSpawnerAspect bossSpawnerAspect;
        
        public void Update()
        {
            if (bossSpawnerAspect == null)
            {
                var bossObject = Core.Client.Game.Data.ModeData.ObjectsContainer.GetFirstObjectByConfig(bossSpawnerConfig);
                if (bossObject != null)
                {
                    bossSpawnerAspect = bossObject.GetActiveAspect<IBossSpawnerAspect>();

                    // A spawner without the aspect disables the component for good, since nothing
                    // here re-enables it.
                    if (bossSpawnerAspect == null)
                    {
                        Core.Debug.LogError("Boss spawner aspect are null!!!");
                        enabled = false;
                        return;
                    }

                    bossSpawnerAspect.OnSpawnedValueChanged += OnSpawnedValueChanged;
                    bossObject.OnDestroy += OnObjectDestroy;
                    enabled = false;
                    OnSpawnedValueChanged(bossSpawnerAspect.IsBossSpawned);
                }

            }
        }

        private void OnObjectDestroy(IGameObject bossObject)
        {
            bossSpawnerAspect.OnSpawnedValueChanged -= OnSpawnedValueChanged;
            bossObject.OnDestroy -= OnObjectDestroy;
            bossSpawnerAspect = null;
            enabled = true;
        }

        private void OnSpawnedValueChanged(bool state)
        {
            // Every indicator follows the same state; with an empty array nothing changes.
            foreach (var gameObject in indicators)
            {
                gameObject.SetActive(state);
            }
        }
    }
}
