/*
 * Contract for a boss spawner: respawn time, a spawned flag, and a callback for changes in spawned
 * state.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using System;

    public interface IBossSpawnerAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        float RespawnTime { get; }

        bool IsBossSpawned { get; }

        Action<bool> OnSpawnedValueChanged { get; set; }
    }
}
