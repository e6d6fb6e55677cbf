namespace Core.Shared.GameLogic.Aspects
{
    using global::Core.Shared.ComplexValue;
using System;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;

    using global::Core.Shared.Factories;
    
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Networked contract for respawn control. It holds a selected character id switched by string,
    /// a respawn state with the next respawn time, a paid respawn by character id, and a dependent
    /// object looked up by UserUnitRespawnType. Callbacks report unit creation, destruction and
    /// death, paid respawns, character changes and changes in respawn state.
    /// </summary>
    public interface IUnitRespawnControlAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        void SwitchCharacter(string id);
        string SelectedCharacter { get; }

        bool IsRespawning { get; }
        float NextRespawnTime { get; }

        Action OnUnitCreated { get; set; }
        Action OnUnitDestroyed { get; set; }
                
        Action<IGameObject> OnUnitDeath { get; set; }
        Action<string> OnRespawnByMoney { get; set; }

        Action<string> OnChangeCharacter { get; set; }
        Action<Boolean> OnChangeRespawn { get; set; }

        IGameObject GetDependentObject(UserUnitRespawnType unitRespawnType);

        void RespawnByMoney(string characterId);
    }
}
