namespace Core.Shared.GameLogic.Aspects
{
    using System;
    using UnityEngine.Networking;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.GameLogic.GameObjects.Visual;
    using global::Core.Shared.Pooling;
    using global::Core.Shared.ValueObjects.IntValueObject;
    using global::Core.Shared.ValueObjects.StringValueObject;
    using global::Core.Shared.ValueObjects.FloatValueObject;
    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    using global::Core.Shared.ScenesLoading;
    using global::Core.Shared.PhysicsScene;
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
