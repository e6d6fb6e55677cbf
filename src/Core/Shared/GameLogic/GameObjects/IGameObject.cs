/*
 * The central game object contract. It combines a Unity MonoBehaviour view with morphing, caching,
 * overrides, groups, condition monitors and an instance id. An object is configured through
 * Initialize with a GameObjectConfig and holds aspects looked up by interface type. It reports its
 * destruction and changes of user ownership through settable callbacks.
 */
using System;
using Core.GameLogic;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Visual;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface IGameObject:IMonoBehaviour,IEquatable<IGameObject>,IHasMorphing,IUseCache,IOverridersContainer, IGroupHolder, IConditionMonitorHolder , IHasTransform, IHasInstanceID
	{
		GameObjectConfig GameObjectConfig { get; }
		void Initialize(GameObjectConfig config);
		short UserId { get; set; }
		Action<IGameObject> OnDestroy { get; set; } 
		bool IsDestroyed { get; }
		bool BelongsToUser { get; set; }
		Action<bool> OnChangeBelongToUser { get; set; } 
		IVisualTransform VisualRootTransform { get; }
		
		TAspect GetActiveAspect<TAspect>() where TAspect : IAspect;
		bool    IHaveAspect<TAspect>()    where TAspect : IAspect;
		void SetActiveAspect(Type interfaceType, Type realisationType);
		/// <summary>
		/// The generic overload requires the realisation to implement TAspect and to have a
		/// parameterless constructor, and it returns the realisation typed as TAspectRealization.
		/// </summary>
		TAspectRealization SetActiveAspect<TAspect, TAspectRealization>() where TAspect : IAspect where TAspectRealization : TAspect, new();
		void SendToCache();
		Collider Collider { get; }
	
		UnityEngine.Vector3 Position { get; }
	}
}
