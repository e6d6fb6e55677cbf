namespace Core.Shared.GameLogic.Aspects
{
    using System;
using UnityEngine.Networking;

	using global::Core.Shared.ComplexValue;
    using global::Core.Shared.Factories;
    using global::Core.Shared.ValueObjects.IntValueObject;
    using global::Core.Shared.GameLogic.Configures;
    using global::Core.Shared.ValueObjects.StringValueObject;
    using global::Core.Shared.ValueObjects.BoolValueObject;
	
    using global::Core.Shared.ValueObjects.FloatValueObject;
    using global::Core.Shared.Pooling;
    using global::Core.Shared.ScenesLoading;
    using global::Core.Shared.PhysicsScene;
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Object that can be sold once; OnSold fires when it is.
    /// </summary>
    public interface ISellableAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action OnSold { get; set; }
        bool IsSold { get; }
    }
}
