/*
 * Counts bullets down per shot and refills the clip after a reload timer. The reload starts when
 * the clip is empty, or once firing has paused for AutoReloadingDelay seconds. Update only asks
 * the gun for StartReloading or FinishReloading through Gun.SetPhase, while SetPhase, which the
 * gun calls back, changes the reloading fields. A shot during a reload breaks it while bullets
 * remain.
 */
namespace Core.GameLogic.Guns
{
	using Core.Shared.GameLogic.Aspects.FireAspects;
	using global::Shared.Models;
	using UnityEngine;

	public class GunBulletAmmoModule : GunAmmoModule
	{
		private float currentDelayToAutoReloading;

		private float fullReloadingTime;
		private float currentReloadingTime;

		private bool isGunFiring;
		private float autoReloadingDelay;

		// When server can't include initial state of environment, reloading might be faster
		// than for other users. Thus, we break reloading if we see, that there were shots 
		// recently.
		private float lastShotTime;

		public GunBulletAmmoModule(GunBulletAmmoModuleConfig config, IGun gun, InGameGunModel gunModel) : base(config, gun, gunModel)
		{
			autoReloadingDelay = config.AutoReloadingDelay;

			fullReloadingTime = gun.GunConfig.ReloadTime;
		}

		/// <summary>
		/// Runs from 1 down to 0 during a reload, because the timer starts at the full time and
		/// falls. It is 1 when not reloading or when ReloadTime is zero; with ReloadTime 2, it
		/// reads 0.75 after 0.5 s.
		/// </summary>
		public override float ReloadingPercent => IsReloading && fullReloadingTime > float.Epsilon ? currentReloadingTime / fullReloadingTime : 1;

		public override void OnShot()
		{
			AmmoCount--;

			lastShotTime = Time.time;

			if (IsReloading && CanShoot)
			{
				Gun.SetPhase(FirePhase.BreakReloading);
			}
		}

		public override void Update(bool isFiring)
		{
			if (IsFull)
				return;

			// In backpack mode, finishing is requested once no shot has happened for a full reload
			// time, whether or not a reload was ever started.
			if (IsReloadingInBackpack && (Time.time - lastShotTime) > fullReloadingTime)
			{
				Gun.SetPhase(FirePhase.FinishReloading);
				return;
			}

			if (IsReloading)
			{
				currentReloadingTime -= Time.deltaTime;

				if (currentReloadingTime <= 0)
				{
					Gun.SetPhase(FirePhase.FinishReloading);
				}

				return;
			}
			else if (!CanShoot)
			{
				Gun.SetPhase(FirePhase.StartReloading);
				return;
			}

			// While firing, only the flag is recorded. The auto-reload countdown restarts from
			// AutoReloadingDelay in the first frame without firing; with a delay of 1.5 and 7 of
			// 20 bullets left, a reload is requested 1.5 s after firing stops.
			if (isFiring)
			{
				isGunFiring = true;
				return;
			}

			if (AmmoCount >= MaxBullets)
				return;

			if (isGunFiring)
			{
				isGunFiring = false;
				currentDelayToAutoReloading = autoReloadingDelay;
			}

			currentDelayToAutoReloading -= Time.deltaTime;

			if (currentDelayToAutoReloading > 0)
				return;

			Gun.SetPhase(FirePhase.StartReloading);
		}

		public override void SetPhase(FirePhase newPhase)
		{
			switch (newPhase)
			{
				case FirePhase.StartReloading:
					// A repeated StartReloading does not restart the timer.
					if (IsReloading)
						return;

					IsReloading = true;
					currentReloadingTime = fullReloadingTime;
					break;
				case FirePhase.FinishReloading:
					IsReloading = false;
					AmmoCount = MaxBullets;
					currentDelayToAutoReloading = autoReloadingDelay;
					break;
				case FirePhase.BreakReloading:
					IsReloading = false;
					currentDelayToAutoReloading = autoReloadingDelay;
					break;
			}
		}
	}
}
