/*
 * Defines the ammo side of a gun: a base class holding clip size, current count and reloading
 * flags, whose subclasses supply shot, per-frame and phase handling. A config base class builds
 * the matching module through Create, and a module can call back into the gun it holds.
 */
namespace Core.GameLogic.Guns
{
	using Core.Shared.GameLogic.Aspects.Configs;
	using Core.Shared.GameLogic.Aspects.FireAspects;
    using global::Shared.Models;

    public abstract class GunAmmoModule
	{
		public IGun Gun { get; private set; }

		public float AmmoCount { get; set; }
		/// <summary>
		/// A zero clip gives 1 instead of dividing by zero; with a clip of 20, 5 bullets give 0.25.
		/// </summary>
		public float AmmoPercent => MaxBullets > float.Epsilon ? AmmoCount / MaxBullets : 1;

		public bool IsFull => AmmoCount >= MaxBullets;

		public virtual float ReloadingPercent => IsReloading ? 0 : 1f;

		public float MaxBullets { get; set; }

		public bool IsReloading { get; protected set; }

		public bool IsReloadingInBackpack { get; set; }

		public virtual bool CanShoot =>  AmmoCount > 0;

		protected GunAmmoModule(GunAmmoModuleConfig config, IGun gun, InGameGunModel gunModel)
		{
			Gun = gun;
			// Both values start at the configured clip size, so a new module begins full.
			AmmoCount = MaxBullets = gun.GunConfig.ClipSize;
		}

		public abstract void OnShot();

		public abstract void Update(bool isFiring);

        public abstract void SetPhase(FirePhase newPhase);
    }

	public abstract class GunAmmoModuleConfig : UnionConfig
	{
		public abstract GunAmmoModule Create(IGun gun, InGameGunModel gunModel);
	}
}
