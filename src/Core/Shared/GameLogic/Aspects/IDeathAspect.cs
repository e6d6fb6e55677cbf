namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using UnityEngine.Networking;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Death state; OnDeath gives the victim first and the killer second.
    /// </summary>
    public interface IDeathAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        /// <summary>
        /// Первый параметр объект который был убит
        /// Второй параметр кто его убил
        /// </summary>
        event Action<IGameObject, IGameObject> OnDeath;

        bool IsDead { get; }
    }
}
