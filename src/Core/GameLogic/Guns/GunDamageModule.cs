/*
 * Base for how a gun deals damage. It builds damage from the config's Damage, the gun model's
 * modificator and config-driven values, keeps a damage range, and gives subclasses helpers to
 * check targets, find the shot origin and raycast along the shot direction. BasicGun calls Update
 * every frame and MakeShoot on each Shoot phase, which subclasses implement. The config base holds
 * range, targeting, modificator and offset data and creates the concrete module.
 */
namespace Core.GameLogic.Guns
{
	using Core.Configs.TargetingSystem;
	using Core.GameLogic.Aspects.Configs.TargetingSystem;
	using Core.Shared.ComplexValue;
	using Core.Shared.GameLogic.Aspects;
	using Core.Shared.GameLogic.Aspects.Configs;
	using Core.Shared.GameLogic.Aspects.FireAspects;
	using Core.Shared.GameLogic.GameObjects;
	using Core.Shared.TargetingSystem;
	using Core.Visual.Particles;
	using System.Linq;
	using UnityEngine;

	public abstract class GunDamageModule
	{
		public ComplexFloatValue DamageRange { get; } = new ComplexFloatValue(10);
		/// <summary>
		/// Three factors: a base fixed at construction, the settable DamageModificator and the
		/// config-driven value. Example: base 20, modificator 1.5 and value 1 give 30.
		/// </summary>
		public float Damage => damage * DamageModificator * DamageModificatorValue.CurrentValue;

		public IGun Gun { get; protected set; }
		public float DamageModificator { get; set; }
		public ComplexFloatValue DamageModificatorValue = new ComplexFloatValue(1f);

		protected TargetingConfig TargetingConfig;
		protected IGameObject Owner;
		private ITeamAspect ownerTeamAspect;

		private GunDamageModuleConfig damageModuleConfig;

		private float damage;

		protected GunDamageModule(GunDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
		{
			Gun = gun;

			// The constructor's modificator is folded into the base once, so unlike
			// DamageModificator it cannot change afterwards.
			damage = gun.GunConfig.Damage * damageModificator;
			DamageModificatorValue.InitializeValue(config.DamageModificatorData, owner.UserId);

			TargetingConfig = config.TargetingConfig;
			config.DamageRange.InitializeValue(DamageRange, owner.UserId);

			Owner = owner;
			ownerTeamAspect = Owner.GetActiveAspect<ITeamAspect>();

			damageModuleConfig = config;
		}

		public virtual void Update(bool isFiring)
		{

		}

		public abstract void MakeShoot(Vector3 direction);

		/// <summary>
		/// Without a targeting config, any target passes.
		/// </summary>
		protected bool ValidateTargetingConfig(IGameObject target)
		{
			if (TargetingConfig != null)
			{
				if (!TargetingConfig.IsValidFor(Owner, target))
					return false;
			}

			return true;
		}

		protected Vector3 GetShootPosition(Vector3 shootDirection)
		{
			// With an offsets config, the origin depends on the owner and the shot direction.
			// Otherwise it is the centre of the owner's collider, or the owner's position when it
			// has no collider.
			if (damageModuleConfig.OffcetsConfig != null)
			{
				return damageModuleConfig.OffcetsConfig.CalculateOffcet(Owner, shootDirection);
			}

			return GetObjectShootPosition(Owner);
		}

		protected Vector3 GetObjectShootPosition(IGameObject obj)
		{
			return obj.Collider != null ? obj.Collider.bounds.center : obj.Position;
		}

		protected GameObject GetRaycastResult(Vector3 direction)
		{
			var shootPosition = GetShootPosition(direction);

			// RaycastAll does not guarantee hit order, so hits are sorted by distance and the
			// nearest one wins.
			var hits = Physics.RaycastAll(shootPosition, direction, DamageRange.CurrentValue).OrderBy(hit => hit.distance).ToArray();

			if (hits.Length == 0)
			{
				return null;
			}

			foreach (var hit in hits)
			{
				var hitObject = hit.transform.gameObject;

				// A hit on the owner logs an error and is skipped, so the next nearest hit is
				// returned. The result is null when nothing within DamageRange was hit, or only
				// the owner was.
				if (hitObject == Owner.gameObject)
				{
					Debug.LogError($"Damage to self");
					continue;
				}

				return hitObject;
			}
			return null;
		}
	}

	public abstract class GunDamageModuleConfig : UnionConfig
	{
		[SerializeField]
		public ComplexFloatData DamageRange = new ComplexFloatData()
		{
			BaseValue = 10
		};

		[SerializeField]
		public TargetingConfig TargetingConfig;

		[SerializeField]
		public ComplexFloatData DamageModificatorData = new ComplexFloatData
		{
			BaseValue = 1
		};

		[SerializeField]
		public PersonalOffsetConfig OffcetsConfig;

		public abstract GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator);
	}
}
