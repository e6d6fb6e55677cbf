/*
 * A heal-gun muzzle flash. On top of the base flash it creates a line effect, and on each update
 * while the gun fires it aims the line at the current target of the owner's fire control. Firing
 * is tracked only in PlayOnActive mode, from StartFire to StopFire, so in other modes the line
 * stays hidden.
 */
using UnityEngine;

using Shared.UnityHelpers;

using Core.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Visual.Particles;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared;

namespace Core.Visual.Guns.GunMuzzleFlash
{
	public class HealGunMuzzleFlash : GunMuzzleFlashBase
	{
		private const float TARGET_OFFCET_FACTOR = 0.82f;

		protected ILineMuzzleFlash particleHelper;
		protected bool IsFiring;
		private HealGunMuzzleFlashConfig config;

		public HealGunMuzzleFlash(GunVisualObject gun, HealGunMuzzleFlashConfig config) : base(gun, config)
		{
			this.config = config;
			// The beam particle joins Particles, so the base class plays, stops and destroys it
			// together with the flash.
			var particle = config.HealGunFxConfig?.SimpleCreateParticleObject(Owner.Position, Owner.transform.rotation,
				-1);
			if (particle != null)
			{
				AddParticleToHierarchy(particle);
				Particles.Add(particle);
				particleHelper = particle.gameObject.GetComponent<ILineMuzzleFlash>();
				if (particleHelper == null)
					Debug.LogErrorVisuals("particle is not ILineMuzzleFlash! or missed! config: " + config.name +
					                      " fx config: " + config.HealGunFxConfig?.name);
			}
		}

		/// <summary>
		/// Runs from the base constructor. It skips a null ParticleConfig so there is no base error
		/// log when only the beam effect is configured.
		/// </summary>
		protected override void CreatParticle()
		{
			if (baseConfig.ParticleConfig == null)
				return;
			base.CreatParticle();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			if (particleHelper == null)
				return;
			if (!IsFiring)
			{
				particleHelper.Show = false;
				return;
			}

			var gun = Gun.Owner.GetActiveAspect<IFireControlAspect>();
			// Without a target, or a collider to measure it by, the line is hidden rather than
			// aimed.
			if (gun?.CurrentActiveTarget == null || gun.CurrentActiveTarget.Collider == null)
			{
				particleHelper.Show = false;
				return;
			}

			var point = gun.CurrentActiveTarget.Collider.bounds.center;
			// Example: a 4 x 2 footprint gives (4 + 2) / 4 = 1.5, and scaled by 0.82 that is 1.23.
			// The end point moves that far from the center toward the beam source.
			var offset = (gun.CurrentActiveTarget.Collider.bounds.size.x + gun.CurrentActiveTarget.Collider.bounds.size.z) / 4f;
			point += (particleHelper.transform.position - point).normalized * offset * TARGET_OFFCET_FACTOR;
			particleHelper.SetTargetPoint(point, false);
			particleHelper.Show = true;
		}
		protected override void OnFirePhaseChanged(FirePhase newPhase)
		{
			base.OnFirePhaseChanged(newPhase);

			switch (newPhase)
			{
				case FirePhase.Idle:
					break;
				case FirePhase.StartFire:
					if (config.PlayingType == GunMuzzleFlashPlayingType.PlayOnActive)
					{
						IsFiring = true;
					}

					break;
				case FirePhase.StopFire:
					if (config.PlayingType == GunMuzzleFlashPlayingType.PlayOnActive)
					{
						IsFiring = false;
					}

					break;
			}
		}

		protected override void OnDisableGun()
		{
			base.OnDisableGun();

			// Clears the firing flag so a re-enabled gun does not show the line before the next
			// StartFire.
			IsFiring = false;
			if (particleHelper != null)
				particleHelper.Show = false;
		}
	}
}
