/*
 * Draws beam traces for an area-of-effect gun. When the gun enters the Shoot phase, each current
 * target of the owner's fire control is treated as a blast center. A trace is spawned from that
 * center to every object with a health aspect inside the damage module's AOE radius that is not
 * allied with the owner. The other lifecycle hooks do nothing.
 */
using UnityEngine;
using System.Linq;

using Core.Factories;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.GameModes;
using Core.Visual.Guns.GunTraces;
using Core.Shared;
using Shared.UnityHelpers;

namespace Core.Visual.Guns.GunHits
{
	/// <summary>
    /// визуальная часть - следится что пушка в фазе стрельбы, и создает в начать своживания визуальные объекты.
    /// </summary>
    public class GunToTargetAOEHitEffects : GunVisualPartBase<GunVisualObject, GunToTargetAOEHitEffectsConfig>
    {
	    private readonly GunToTargetAOEHitEffectsConfig config;
		public GunToTargetAOEHitEffects(GunVisualObject gun, GunToTargetAOEHitEffectsConfig config) : base(gun, config)
	    {
			this.config = config;
		}
 
	    protected override void AfterChangeOwner()
	    {
	    }

	    protected override void OnRelease()
	    {
	    }

	    protected override void OnDisableGun()
	    {
	    }

	    protected override void OnUpdate()
	    {
	    }
	    
		protected override void OnFirePhaseChanged(FirePhase newPhase)
		{
			if (newPhase != FirePhase.Shoot)
				return;

			SpawnTraces();
		}

	    #region effects

	    protected void SpawnTraces()
	    {
		    // The radius comes from the gun's damage module. With any other module type, no traces
		    // are drawn and an error is logged.
		    var targets = Gun.Gun.GunConfig.DamageModuleConfig as GunToTargetAOEDamageModuleConfig;
		    if (targets == null)
		    {
			    Debug.LogErrorVisuals("Нет дамаг модуля или модуль не является " + nameof(GunToTargetAOEDamageModuleConfig));
			    return;
		    }

		    var fireControl = Owner.GetActiveAspect<IFireControlAspect>();
		    if (fireControl?.Targets == null) 
			    return;

			var aspects = fireControl.Targets;
			foreach (var targetGameObject in aspects)
		    {
			    // Null or destroyed entries in the target list are skipped.
			    if (targetGameObject == null || targetGameObject.IsDestroyed)
				    continue;

			    SpawnTracesFrom(targetGameObject, targets.AOERadius);
		    }

		}

		protected void SpawnTracesFrom(IGameObject fromTarget, float radius)
		{
			// Scans every object with a health aspect in the mode's container once per target, so
			// the cost grows with both counts.
			Client.Game.Data.ModeData.ObjectsContainer.ForEach<IHealthAspect>((aspect) =>
			{
				if(MathHelper.IsPointOutsideDistance(fromTarget.Position, aspect.Owner.Position, radius))
					return;

				if(TeamExtensions.IsValidFor(TeamRelations.Allied, Owner, aspect.Owner))
					return;	

				SpawnTrace(fromTarget, aspect.Owner);
			});	
		}

	    protected void SpawnTrace(IGameObject from, IGameObject to)
	    {
		    // The trace is created at the origin with no rotation, and Initialize then gives it
		    // its two endpoints. A prefab whose object is not a BaseTraceObject is skipped without
		    // a log.
		    var traceObject = Client.Game.GameObjectFactory.CreateObject(Vector3.zero, Quaternion.identity, config.TracePrefab) as BaseTraceObject;
		    if (traceObject == null)
			    return;

		    traceObject.Initialize(GetObjectPoint(from), GetObjectPoint(to));
	    }

	    protected Vector3 GetObjectPoint(IGameObject obj)
	    {
		    // Aims at the collider's bounds center when there is a collider, otherwise at the
		    // object's position.
		    Vector3? result = obj.Collider?.bounds.center;
		    return result ?? obj.Position;
	    }
	    #endregion
    }
}
