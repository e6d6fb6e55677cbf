/*
 * Networked, serializable revealer contract. Its only own member is the vision radius, exposed as
 * a ComplexFloatValue rather than a plain float.
 */
namespace Core.Shared.GameLogic.Aspects
{
using UnityEngine.Networking;

	using global::Core.Shared.ComplexValue;
	using global::Core.Shared.Factories;
	using global::Core.Shared.GameLogic.Configures;
	using global::Core.Shared.GameLogic.GameObjects;
	
	
	using global::Shared.UnityHelpers.NetworkExtension;

    public interface IFogOfWarRevealerAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        ComplexFloatValue RadiusVision { get; }
    }
    
}
