/*
 * Config and module for a plain projectile gun built on the projectile base. The config adds a
 * destination type, and Create wraps this asset with the gun, owner and damage modifier into a
 * GunProjectileDamageModule. The module keeps its own typed reference to the config, because the
 * base class's Config field is private and DestinationType can't be reached through it.
 */
using System;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using Shared.Core.Groups;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunProjectileDamageModuleConfig",
         menuName = "Configs/GunsConfigs/DamageModules/Projectile",
         order = 1)]
    [Serializable]
    public class GunProjectileDamageModuleConfig : GunProjectileBaseDamageModuleConfig
    {
        [SerializeField]
        public ProjectileDestinationType DestinationType;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunProjectileDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunProjectileDamageModule : GunProjectileBaseDamageModule
    {
        private readonly GunProjectileDamageModuleConfig Config;

        public GunProjectileDamageModule(GunProjectileDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            Config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
