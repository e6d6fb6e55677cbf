namespace Core.Shared.GameLogic.Aspects
{
    using System;
using UnityEngine.Networking;

	using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    using global::Core.Shared.GameLogic.Configures;
	
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Networked sellable contract: an IsSold flag and an OnSold callback with no arguments.
    /// Because the callback is a settable Action property, assigning it with = replaces any
    /// existing handlers, so use += to add one.
    /// </summary>
    public interface ISellableAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action OnSold { get; set; }
        bool IsSold { get; }
    }
}
