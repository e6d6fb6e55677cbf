/*
 * Runs one gun's firing cycle every frame: Update settles whether the gun is firing, steps a delay
 * timer through the StartAttack and Shoot phases, then lets the damage and ammo modules tick.
 * Every phase goes through SetPhase, which drops phases the config marks for synchronisation,
 * while SynchPhase applies any phase; both end in SetPhaseIner, which informs the ammo module
 * first and then changes state, timer and events. The ammo module calls back into SetPhase to
 * start, finish or break reloading. Config-driven values such as firing speed and search range are
 * filled in the constructor from the owner's user id.
 */
namespace Core.GameLogic.Guns
{
	using Core.Configs.TargetingSystem;
	using Core.Shared.ComplexValue;
	using Core.Shared.GameLogic.Aspects;
	using Core.Shared.GameLogic.Aspects.FireAspects;
	using Core.Shared.GameLogic.GameObjects;
	using Core.Shared.GameLogic.Perks;
	using Core.Shared.TargetingSystem;
	using global::Shared.Models;
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[Serializable]
	public class BasicGun : IGun
	{
		public event Action OnBeginReloading;
		public event Action OnEndReloading;
		public event Action OnBreakReloading;
		public event Action<IGun, FirePhase> OnFirePhaseChanged;

		public GunConfig GunConfig { get; private set; }
		public InGameGunModel GunModel { get; private set; }

		protected IGameObject Owner;
		protected GunDamageModule DamageModule;
		/// <summary>
		/// Null when the config has no ammo module; the ammo properties below then report 1, and
		/// firing is not limited by ammo.
		/// </summary>
		protected GunAmmoModule AmmoModule;

		protected List<IPerk> activePerks = new List<IPerk>();

		public ComplexFloatValue FiringSpeedModificator { get; } = new ComplexFloatValue(1f);
		public ComplexFloatValue TargetSearchRange { get; } = new ComplexFloatValue(1);
		public ComplexBoolValue IsReloadingInBackpack { get; } = new ComplexBoolValue(false);

		/// <summary>
		/// Seconds left before the next phase step. It falls every frame, may go negative, and
		/// StartAttack and Shoot reset it or add to it.
		/// </summary>
		private float ShootDelay;
		protected List<AimingTarget> aimingTargets = new List<AimingTarget>();
		private AimingTargetController aimingTargetController;

		public float DamageModificator
		{
			get { return DamageModule.DamageModificator; }
			set { DamageModule.DamageModificator = value; }
		}

		public bool IsReloading => AmmoModule?.IsReloading ?? false;

		public float ReloadingPercent
		{
			get
			{
				return AmmoModule?.ReloadingPercent ?? 1f;
			}
		}

		public float AmmoCount => AmmoModule?.AmmoCount ?? 1f;

		public float AmmoPercent => AmmoModule?.AmmoPercent ?? 1f;

		public float DamageRange => DamageModule.DamageRange.CurrentValue;

		private GunState State { get; set; }

		protected Vector3 ShootDirection { get; private set; }

		public BasicGun(GunConfig gunConfig, InGameGunModel newGunModel, IGameObject owner)
		{
			GunModel = newGunModel;
			Owner = owner;

			// GunConfig must be set before the modules are built, because their constructors read
			// gun.GunConfig through the reference they are given.
			GunConfig = gunConfig;
			State = GunState.Idle;

			aimingTargetController = new AimingTargetController(Owner, gunConfig.TargetingConfig, TargetSearchRange);

			gunConfig.FiringSpeedModificator.InitializeValue(FiringSpeedModificator, owner.UserId);
			gunConfig.TargetingConfig.SearchRange.InitializeValue(TargetSearchRange, owner.UserId);
			gunConfig.IsReloadingInBackpack.InitializeValue(IsReloadingInBackpack, owner.UserId);

			// Forwards backpack reloading changes to the ammo module, if the gun has one.
			IsReloadingInBackpack.OnChangeValue += OnReloadingInBackpack;

			// Unlike the ammo module, a damage module is always created; the gun model's
			// DamageModificator is passed in for it to scale the base damage.
			DamageModule = gunConfig.DamageModuleConfig.Create(this, owner, newGunModel.DamageModificator);
			if (gunConfig.AmmoModuleConfig != null)
			{
				AmmoModule = gunConfig.AmmoModuleConfig.Create(this, newGunModel);
			}
		}

		/// <summary>
		/// Guns without an ammo module ignore this.
		/// </summary>
		public virtual void SetBulletsCount(int bulletsCount)
		{
			if (AmmoModule == null) return;
			AmmoModule.AmmoCount = bulletsCount;
		}

		bool _isFiring;
		/// <summary>
		/// Events fire only on a real change, so assigning the same value again raises no StartFire
		/// or StopFire.
		/// </summary>
		protected bool IsFiring
		{
			get { return _isFiring; }
			set
			{
				if (_isFiring == value)
					return;

				_isFiring = value;

				if (value)
					OnFirePhaseChanged?.Invoke(this, FirePhase.StartFire);
				else
					OnFirePhaseChanged?.Invoke(this, FirePhase.StopFire);
			}
		}

		/// <summary>
		/// Order matters: firing is settled first, the direction is stored so that a Shoot in
		/// UpdateFiring uses this frame's direction, and only then do the modules tick with the
		/// resulting IsFiring.
		/// </summary>
		public void Update(bool newFiring, Vector3 shootDirection)
		{
			SetFiring(newFiring);
			ShootDirection = shootDirection;

			UpdateFiring();

			if (DamageModule != null)
			{
				DamageModule.Update(IsFiring);
			}
			if (AmmoModule != null)
			{			 
				AmmoModule.Update(IsFiring);
			}
		}

		private void SetFiring(bool newFiring)
		{
			// Once an attack has started (BeforeShot), the gun keeps firing even if input is
			// released, so the pending shot completes. Otherwise it fires only while input is held
			// and the ammo module allows a shot, or whenever input is held if there is no ammo
			// module.
			var gunFiring = State == GunState.BeforeShot ? true : (newFiring && (AmmoModule?.CanShoot ?? true));

			if(gunFiring != IsFiring)
				SetPhase(gunFiring? FirePhase.StartFire : FirePhase.StopFire);
		}

		protected void UpdateFiring()
		{
			// The timer keeps falling even while not firing, so a delay that ran out while idle
			// lets the next attack start at once.
			ShootDelay -= Time.deltaTime;

			if (IsFiring == false)
				return;

			if (State != GunState.BeforeShot && State != GunState.AfterShot)
			{
				if (ShootDelay > 0)
					return;

				SetPhase(FirePhase.StartAttack);
			}

			// When the delay runs out in AfterShot and both phases apply locally, StartAttack and
			// then Shoot run in this same frame, because the next check already sees BeforeShot.
			// Example with BeforeShootDelay 0.2 and AfterShootDelay 0.5: the first shot comes 0.2
			// s after firing starts, and later shots come about every 0.5 s.
			if (ShootDelay <= 0)
			{
				if (State == GunState.AfterShot)
					SetPhase(FirePhase.StartAttack);

				if (State == GunState.BeforeShot)
					SetPhase(FirePhase.Shoot);
			}
		}

		/// <summary>
		/// Phases the config says need synchronisation are skipped here and take effect only
		/// through SynchPhase.
		/// </summary>
		public void SetPhase(FirePhase newPhase)
		{
            if (GunConfig.NeedSynchPhase(newPhase))
                return;

            SetPhaseIner(newPhase);
        }

        public void SynchPhase(FirePhase newPhase)
        {
            SetPhaseIner(newPhase);
        }

        private void SetPhaseIner(FirePhase newPhase)
        {
            // The ammo module is told first. For the bullet module this means ammo is already
            // refilled and IsReloading is cleared by the time OnEndReloading fires.
            if (AmmoModule != null)
				AmmoModule.SetPhase(newPhase);

            switch (newPhase)
			{
				case FirePhase.StartFire:
					IsFiring = true;
					break;
				case FirePhase.StopFire:
					IsFiring = false;

					// Stopping mid-attack drops the pending shot and returns to Idle; a Reloading
					// state is kept.
					if(State == GunState.BeforeShot || State == GunState.AfterShot)
						State = GunState.Idle;
					break;
				case FirePhase.StartAttack:
					// A fresh attack starts the wind-up from scratch. A chained attack adds to the
					// leftover, usually negative, delay so that frame overshoot is not lost.
					if (State != GunState.BeforeShot && State != GunState.AfterShot)
					{
						ShootDelay = GunConfig.BeforeShootDelay;
					}
					else
					{
						ShootDelay += GunConfig.BeforeShootDelay;
					}
					State = GunState.BeforeShot;
					OnFirePhaseChanged?.Invoke(this, newPhase);
					break;
				case FirePhase.Shoot:
					DamageModule.MakeShoot(ShootDirection);
					// float.MinValue is the most negative float, so only the upper cap applies:
					// the delay after a shot never exceeds AfterShootDelay. Example with
					// AfterShootDelay 0.5: leftover -0.05 gives 0.45, and leftover 0.19 gives 0.5
					// rather than 0.69.
					ShootDelay = Mathf.Clamp(ShootDelay + GunConfig.AfterShootDelay, float.MinValue, GunConfig.AfterShootDelay);
					State = GunState.AfterShot;
					OnFirePhaseChanged?.Invoke(this, newPhase);
					// Ammo is counted down only after listeners have seen Shoot. The bullet module
					// may in turn request BreakReloading from here.
					AmmoModule?.OnShot();
					break;
				case FirePhase.StartReloading:
					State = GunState.Reloading;
					OnBeginReloading?.Invoke();
					// Clearing IsFiring through its setter raises a StopFire event, if the gun was
					// firing, before the StartReloading event below.
					IsFiring = false;
					OnFirePhaseChanged?.Invoke(this, newPhase);
					break;
				case FirePhase.FinishReloading:
					State = GunState.Idle;
					OnEndReloading?.Invoke();
					OnFirePhaseChanged?.Invoke(this, newPhase);
					break;
				case FirePhase.BreakReloading:
					State = GunState.Idle;
					OnBreakReloading?.Invoke();
					OnFirePhaseChanged?.Invoke(this, newPhase);
					break;
				default:
					Debug.LogError($"Not implemented FirePhase {newPhase}");
					break;
			}
		}

		protected void OnReloadingInBackpack(bool value)
		{
			if (AmmoModule == null) return;
			if (value)
				AmmoModule.IsReloadingInBackpack = true;
			else
				AmmoModule.IsReloadingInBackpack = false;
		}
	}
}
