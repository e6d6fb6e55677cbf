/*
 * A heal-beam muzzle flash gated by an affector. Besides the base flash it creates a line effect,
 * and on each update it points that line at the current target's collider. The line shows only
 * while two flags are both true. IsFiring is set by StartFire and cleared by StopFire, and only in
 * PlayOnActive mode. isPerform is true while the owner carries at least one affector of the
 * configured kind.
 */
using System;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual.Particles;
using Core.Shared;

namespace Core.Visual.Guns.GunMuzzleFlash
{
	public class CheckAffectorHealGunMuzzleFlash : GunMuzzleFlashBase
	{
		private CheckAffectorHealGunMuzzleFlashConfig config;
		private const float TARGET_OFFCET_FACTOR = 0.82f;

		protected ILineMuzzleFlash particleHelper;
		protected bool IsFiring;
		protected bool isPerform;

		public CheckAffectorHealGunMuzzleFlash(GunVisualObject gun, CheckAffectorHealGunMuzzleFlashConfig config) : base(gun,
			config)
		{
			// isPerform starts true, so with no AffectorConfig the beam is never gated by
			// affectors.
			isPerform = true;
			this.config = config;
			// The base constructor has already run CreatParticle. This second particle is the
			// beam, and it is added to Particles so the base class plays, stops and destroys it
			// along with the flash.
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

		protected override void CreatParticle()
		{
			// Runs from the base constructor before this.config is assigned, so it reads
			// baseConfig. A missing flash particle is skipped without the base error log.
			if (baseConfig.ParticleConfig == null)
				return;
			base.CreatParticle();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			if (particleHelper == null)
				return;
			if (!IsFiring || !isPerform)
			{
				particleHelper.Show = false;
				return;
			}

			var gun = Gun.Owner.GetActiveAspect<IFireControlAspect>();
			if (gun?.CurrentActiveTarget == null || gun.CurrentActiveTarget.Collider == null)
			{
				particleHelper.Show = false;
				return;
			}

			var point = gun.CurrentActiveTarget.Collider.bounds.center;
			// The offset is the mean of the collider's half-widths on x and z. For a 2 x 2
			// footprint it is 1; scaled by 0.82, the end point sits 0.82 units from the center
			// toward the beam origin.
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

			IsFiring = false;
			// Disabling resets the affector gate to its default, which OnActivate recomputes on
			// the next activation.
			isPerform = true;
			if (particleHelper != null)
				particleHelper.Show = false;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			if (config.AffectorConfig != null)
			{
				// Because disabling resets isPerform to true, the gate is rebuilt here from the
				// current affector count.
				int count = Owner.GetActiveAspect<IReceiveAffectorAspect>().CountOfAffectors(config.AffectorConfig);
				isPerform = count > 0;
			}
		}

		protected override void OnAddAffector(IAffector affector)
		{
			base.OnAddAffector(affector);
			if (config.AffectorConfig != null)
			{
				if (affector.Config.Equals(config.AffectorConfig))
				{
					isPerform = true;
				}
			}
		}

		protected override void OnRemoveAffector(IAffector affector)
		{
			base.OnRemoveAffector(affector);
			if (config.AffectorConfig != null)
			{
				if (affector.Config.Equals(config.AffectorConfig))
				{
					// Affectors with the same config can stack, so the gate closes only when the
					// count reaches zero, not on the first removal.
					int count = Owner.GetActiveAspect<IReceiveAffectorAspect>().CountOfAffectors(config.AffectorConfig);
					if (count <= 0)
						isPerform = false;
				}
			}
		}
	}
}
