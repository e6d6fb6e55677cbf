/*
 * Networked visibility contract for a fog-of-war actor. IsInvisible is a complex bool modifier
 * while IsVisible is a plain bool, and each has its own change callback.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using System;
using UnityEngine.Networking;

    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.ComplexValue;
    using global::Shared.UnityHelpers.NetworkExtension;

    public interface IFogOfWarActorAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        ComplexBoolValue IsInvisible { get; }
        bool IsVisible { get; }

        Action<bool> OnVisibleChanged   { get; set; }
        Action<bool> OnInvisibleChanged { get; set; }
    }
}
