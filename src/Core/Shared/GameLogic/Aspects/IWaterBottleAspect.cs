/*
 * Networked contract for a water bottle. It exposes a WaterBottleState with a change callback,
 * capture progress as a current value against a maximum, a release callback, and
 * SetForceCollectible.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using Scripts.Core.GameLogic.Aspects;
using System;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects;

    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.ComplexValue;
    using global::Shared.UnityHelpers.NetworkExtension;

    public interface IWaterBottleAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        WaterBottleState WaterBottleState { get; }

        Action<WaterBottleState> OnStateChanged { get; set; }

        /// <summary>
        /// Current and maximum progress are separate floats and no percent is exposed, so callers
        /// divide the two themselves.
        /// </summary>
        float CurrentCaptureProgress { get; }
        float MaxCaptureProgress     { get; }
        
        Action OnRelease                { get; set; }
        
        void SetForceCollectible();
    }
}
