/*
 * Asset config for the bullet ammo module: it holds the idle time, in seconds, before an automatic
 * reload, and Create builds a GunBulletAmmoModule from it for a given gun.
 */
namespace Core.GameLogic.Guns
{
	using global::Shared.Models;
	using UnityEngine;

	[CreateAssetMenu(fileName = "GunBulletAmmoModuleConfig", menuName = "Configs/GunsConfigs/AmmoModules/Bullet Ammo", order = 1)]
	[System.Serializable]
	public class GunBulletAmmoModuleConfig : GunAmmoModuleConfig
	{
		[SerializeField]
		public float AutoReloadingDelay;

		public override GunAmmoModule Create(IGun gun, InGameGunModel gunModel)
		{
			return new GunBulletAmmoModule(this, gun, gunModel);
		}
	}
}
