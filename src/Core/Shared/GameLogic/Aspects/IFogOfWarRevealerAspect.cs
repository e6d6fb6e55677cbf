namespace Core.Shared.GameLogic.Aspects
{
using UnityEngine.Networking;

	using global::Core.Shared.ComplexValue;
	using global::Core.Shared.Factories;
	using global::Core.Shared.GameLogic.Configures;
	using global::Core.Shared.GameLogic.GameObjects;
	
	using global::Core.Shared.Pooling;
	using global::Core.Shared.ValueObjects.IntValueObject;
	using global::Core.Shared.ValueObjects.StringValueObject;
	using global::Core.Shared.ValueObjects.FloatValueObject;
	
	using global::Core.Shared.ScenesLoading;
	using global::Core.Shared.PhysicsScene;
	using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Vision radius as a modifiable value.
    /// </summary>
    public interface IFogOfWarRevealerAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        ComplexFloatValue RadiusVision { get; }
    }
    
}
