/*
 * Abstract base for projectile damage modules and their configs. The config adds the projectile's
 * object config and two flags for writing damage and splash damage to a context, both off by
 * default. The module stores the config in a private field.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public abstract class GunProjectileBaseDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField]
        public GameObjectConfig ProjectileConfig;

        [SerializeField] public bool WriteToContextDamage = false;
        [SerializeField] public bool WriteToContextSplashDamage = false;
    }

    public abstract class GunProjectileBaseDamageModule : GunDamageModule
    {
        private readonly GunProjectileBaseDamageModuleConfig Config;

        protected GunProjectileBaseDamageModule(GunProjectileBaseDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            Config = config;
        }
    }
}
