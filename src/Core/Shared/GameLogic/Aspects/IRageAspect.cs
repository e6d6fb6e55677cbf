namespace Core.Shared.GameLogic.Aspects
{
    using System;
using UnityEngine.Networking;

    
    using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Networked rage contract. Current rage is settable, MaxRage and the change per iteration are
    /// complex float values, and OnRageChanged passes a float.
    /// </summary>
    public interface IRageAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action<float> OnRageChanged { get; set; }

        ComplexFloatValue MaxRage { get; }
        ComplexFloatValue ChangingRagePerIteration { get; }

        float CurrentRage { get; set; }      
    }
}
