/*
 * The base muzzle flash for guns. The constructor creates the flash particle and attaches it under
 * the MuzzleFlashSpawnPoint node. Every particle in Particles is then played or stopped in
 * response to fire phases and, if configured, named animation events. Activation subscribes to the
 * model's AnimationEvents; disabling stops, clears and unsubscribes; release destroys the
 * particles and unsubscribes. Subclasses add their own particles to Particles so this lifecycle
 * covers them too.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;

using Shared.UnityHelpers;

using Core.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Visual.Particles;
using Core.Visual.Animations;
using Core.GameLogic.Guns;
using Core.Shared;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    /// <summary>
    /// Эфект вспышки оружия/выстрела
    /// Имя компонента для хрепления эффеекта - MuzzleFlashSpawnPoint 
    /// Может создавать множество ЭФФЕКТОВ, должен вызывать DestroyParticles при разрушении
    /// </summary>
    public class GunMuzzleFlashBase : GunVisualPartBase<GunVisualObject, GunMuzzleFlashBaseConfig>
    {
	    /// <summary>
	    /// Node name looked up in the gun's model, and then in the owner's visual root as a
	    /// fallback, when attaching particles.
	    /// </summary>
	    public const string MUZZLE_FLASH_SPAWN_POINT = "MuzzleFlashSpawnPoint";

	    #region fields

		/// <summary>
		/// Конфиг
		/// </summary>
	    protected GunMuzzleFlashBaseConfig baseConfig;
	    /// <summary>
	    /// Объект который обсервится на предмет окончания эффекта
	    /// </summary>
	    private AnimationEvents observedAnimEvents;
	    /// <summary>
	    /// Созданный экзепляр эффекта, отключается при разстреле оружия
	    /// Может быть несколько
	    /// </summary>
	    protected HashSet<IParticleObject> Particles = new HashSet<IParticleObject>();
	    #endregion

	    public GunMuzzleFlashBase(GunVisualObject gun, GunMuzzleFlashBaseConfig config) : base(gun, config)
        {
            baseConfig = config;
            // CreatParticle is virtual and runs here, before any subclass constructor body, so
            // overrides can rely only on baseConfig.
            CreatParticle();
        }

	    protected override void OnActivate()
	    {
		    SubscribeAnimEvents();
	    }

	    protected override void AfterChangeOwner()
	    {
	    }

	    protected override void OnUpdate()
	    {
	    }

	    protected override void OnRelease()
	    {
		    DestroyParticles();
		    UnSubscribeAnimEvents();
	    }

	    protected override void OnDisableGun()
	    {
		    foreach (var part in Particles)
		    {
			    part?.Stop();
			    // Clear also removes particles already emitted, so a disabled gun leaves no
			    // lingering flash.
			    part?.Clear();
		    }
		    
		    UnSubscribeAnimEvents();
	    }

		#region events subscribe
		/// <summary>
		/// подписывается на события анимации которые включают/выключают эффект
		/// </summary>
	    private void SubscribeAnimEvents()
	    {
		    // Unsubscribing first stops repeated activations from attaching the handler twice.
		    UnSubscribeAnimEvents();

		    // With no event names configured, only fire phases drive the effect.
		    if (!baseConfig.AnimationEventNames.HasEvents)
			    return;

		    observedAnimEvents = Owner.gameObject.GetComponentInChildren<AnimationEvents>();
		    if (observedAnimEvents != null)
		    {
			    observedAnimEvents.OnEvent += OnAnimationEvent;
		    }
		}

	    private void UnSubscribeAnimEvents()
	    {
		    if (observedAnimEvents == null)
			    return;

		    observedAnimEvents.OnEvent -= OnAnimationEvent;
		    observedAnimEvents = null;
		}

	    protected void OnAnimationEvent(string e)
	    {
		    // PlayEvent is checked first, so if both names are equal the event only plays the
		    // particles.
		    if (e.Equals(baseConfig.AnimationEventNames.PlayEvent))
		    {
			    PlayParticles();
		    }
		    else if (e.Equals(baseConfig.AnimationEventNames.StopEvent))
		    {
			    StopParticles();
		    }
		}
		#endregion

		protected override void OnFirePhaseChanged(FirePhase newPhase)
		{
			// PlayOnActive runs the flash from StartFire to StopFire. EachShot restarts it on
			// every StartAttack and never stops it here. Other phases change nothing.
			switch (newPhase)
			{
				case FirePhase.Idle:
					break;
				case FirePhase.StartFire:
					if (baseConfig.PlayingType == GunMuzzleFlashPlayingType.PlayOnActive)
					{
						PlayParticles();
					}

					break;
				case FirePhase.StopFire:
					if (baseConfig.PlayingType == GunMuzzleFlashPlayingType.PlayOnActive)
					{
						StopParticles();
					}

					break;
				case FirePhase.StartAttack:
					if (baseConfig.PlayingType == GunMuzzleFlashPlayingType.EachShot)
					{
						PlayParticles();
					}
	
					break;
			}
		}

	    /// <summary>
	    /// Запускает все объекты эффектов
	    /// </summary>
	    protected virtual void PlayParticles()
	    {
			foreach (var part in Particles)
		    {
			    part?.Play();
		    }
	    }
	    /// <summary>
	    /// Останавливает все объекты эффекфа
	    /// </summary>
	    protected virtual void StopParticles()
	    {
			foreach (var part in Particles)
		    {
			    part?.Stop();
		    }
	    }

	    #region Particle
	    /// <summary>
	    /// Создает экземпляр эффекта и крепит к модели пушки
	    /// </summary>
	    protected virtual void CreatParticle()
	    {
		    if (baseConfig.ParticleConfig == null)
		    {
			    Debug.LogErrorVisuals("ParticleConfig in muzle flash is empty! gun config: " + Gun.Gun.GunConfig);
			    return;
		    }

		    var particle = baseConfig.ParticleConfig.SimpleCreateParticleObject(Owner.Position, Owner.transform.rotation, -1);
		    AddParticleToHierarchy(particle);
		    Particles.Add(particle);
	    }

	    protected virtual void AddParticleToHierarchy(IParticleObject particle)
	    {
		    // AddChild returns false when the gun's model lacks the node, and then the owner's
		    // visual root is tried with the same node name.
		    if (!Gun.AddChild(particle, MUZZLE_FLASH_SPAWN_POINT))
		    {
			    Owner.VisualRootTransform.AddChild(particle, MUZZLE_FLASH_SPAWN_POINT);
		    }
	    }

	    protected virtual void DestroyParticles()
	    {
		    foreach (var part in Particles)
		    {
			    if (part == null)
				    continue;

			    // Each particle is unparented before being destroyed. Clearing the set afterwards
			    // means nothing is played after release.
			    part.Parent = null;
			    part.Destroy(); 
		    }
		    
		    Particles.Clear();
	    }
	    #endregion
    }
}
