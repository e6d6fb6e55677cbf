/*
 * Asset describing one gun type: base stats, the damage and ammo module configs, shot timing,
 * targeting, visuals and config-driven modificators. BasicGun reads it throughout, and
 * NeedSynchPhase tells the gun, by SynchType, which fire phases SetPhase must not apply locally.
 * Create builds a BasicGun for an owner, and CreateDefaultGameModel builds a gun model carrying
 * the prototype id and the default perks.
 */
namespace Core.GameLogic.Guns
{
	using Core.Configs.TargetingSystem;
	using Core.Shared.ComplexValue;
	using Core.Shared.GameLogic.Aspects.Configs;
	using Core.Shared.GameLogic.Aspects.FireAspects;
	using Core.Shared.GameLogic.GameObjects;
	using global::Shared.Models;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.Serialization;

	[System.Serializable]
	[CreateAssetMenu(fileName = "New-Gun", menuName = "Configs/GunsConfigs/Gun Config", order = 0)]
	public class GunConfig : UnionConfig, IPlayfabIdConfig
	{
		public string Prototype;

		[Header("Default Stats")]
		public float Damage = 20f;
		public float ClipSize = 20;
		public float ReloadTime = 1f;
		public List<string> DefaultPerks = new List<string>();
		public List<Core.Shared.GameLogic.Perks.BasePerkConfig> GunPerks = new List<Core.Shared.GameLogic.Perks.BasePerkConfig>();

		[SerializeField]
		public GunDamageModuleConfig DamageModuleConfig;
		[SerializeField]
		public GunAmmoModuleConfig AmmoModuleConfig;

		/// <summary>
		/// Wind-up in seconds before each shot, during which BasicGun stays in BeforeShot.
		/// </summary>
		public float BeforeShootDelay;
		[FormerlySerializedAs("ShootDelay")]
		public float AfterShootDelay;
		public float FireAngle = 10;
		public bool IgnoreUserAutoAimingDisable;

		[FormerlySerializedAs("GunTargetingConfig")]
		public TargetingConfig TargetingConfig;
		public GunVisualConfig GunVisualConfig;
		public DamageSharingConfig DamageSharingConfig;
		public FloatModificator BasedSpeedModificator;
		[Header("Firing Speed Modificator")]
		public ComplexFloatData FiringSpeedModificator;
		public NumberModificaionType FiringSpeedModificationType = NumberModificaionType.MultiplicateResult;

		public ComplexFloatData MaxTargetsCount = new ComplexFloatData()
		{
			BaseValue = 1
		};

		public ComplexBoolData IsReloadingInBackpack = new ComplexBoolData()
		{
			BaseValue = false
		};

		[SerializeField]
		public GunSynchType SynchType;

		public bool CanShowWeaponRange;

		public string PlayFabId => this.Prototype;

		[System.Serializable]
		public enum GunSynchType
		{
			ReladingAndFiring = 0,
			FullSynch = 10,
            TutorialNoSynch = 32,
        }

		/// <summary>
		/// True means BasicGun.SetPhase skips the phase and only SynchPhase applies it. FullSynch
		/// skips every phase; ReladingAndFiring skips fire start/stop and the three reload phases,
		/// so StartAttack and Shoot still run locally; TutorialNoSynch skips none. An unknown value
		/// logs an error and counts as not synchronised.
		/// </summary>
		public bool NeedSynchPhase(FirePhase phase)
		{
			switch (SynchType)
			{
				case GunSynchType.FullSynch:
					return true;
				case GunSynchType.ReladingAndFiring:
					switch (phase)
					{
						case FirePhase.StartFire:
						case FirePhase.StopFire:
						case FirePhase.StartReloading:
						case FirePhase.FinishReloading:
						case FirePhase.BreakReloading:
							return true;
						default:
							return false;
					}
				case GunSynchType.TutorialNoSynch:
					return false;
				default:
					Debug.LogError($"Not implemented gun synch type {SynchType}");
					return false;
			}
		}

		/// <summary>
		/// Returns null when no visual config is set.
		/// </summary>
		public GunSkinConfig GetSkin(string[] clothes = null)
		{
			return this.GunVisualConfig?.GetSkin(clothes);
		}

		public IGun Create(IGameObject owner, InGameGunModel gunModel)
		{
			return new BasicGun(this, gunModel, owner);
		}

        public InGameGunModel CreateDefaultGameModel()
        {
            var gunId = GetHashCode().ToString();
            var prototypeId = Prototype;
            // A null DefaultPerks list yields an empty array instead of null.
            var defaultPerks = DefaultPerks?.ToArray() ?? new string[] { };

            return new InGameGunModel(gunId, prototypeId, defaultPerks);
        }
	}
}
