/*
 * Config and module for a gravity-affected projectile gun, built on the projectile damage base.
 * The config adds a shot type, a default launch angle, distance-banded angles, a launch impulse
 * and splash damage. Create wraps this asset with the caller's gun, owner and damage modifier into
 * a GunGravityDamageModule, which keeps a reference to the config.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
        fileName = "GunGravityDamageModule",
        menuName = "Configs/GunsConfigs/DamageModules/GravityProjectile")]
    [System.Serializable]
    public class GunGravityDamageModuleConfig : GunProjectileBaseDamageModuleConfig
    {
        [SerializeField] public GravityShotType ShotType;

        [SerializeField] public float ShootAngle;

        [SerializeField] public GradationAngles[] ShootRanges;

        [SerializeField] public float ShootImpulce;

        [SerializeField] public float SplashDamage;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunGravityDamageModule(this, gun, owner, damageModificator);
        }

        [System.Serializable]
        public class GradationAngles
        {
            [SerializeField] public float MaxDistance;

            [SerializeField] public float Angle;

            /// <summary>
            /// The squared value lets callers compare against a sqrMagnitude without taking a
            /// square root; for example, a MaxDistance of 10 gives 100.
            /// </summary>
            public float SqrMaxDistance => MaxDistance * MaxDistance;
        }
    }

    public class GunGravityDamageModule : GunProjectileBaseDamageModule
    {
        private readonly GunGravityDamageModuleConfig Config;

        public GunGravityDamageModule(GunGravityDamageModuleConfig config, IGun gun, IGameObject owner,
            float damageModificator) : base(config, gun, owner, damageModificator)
        {
            Config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
