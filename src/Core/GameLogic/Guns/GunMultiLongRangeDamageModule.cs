/*
 * Config and module for a long-range gun that fires several bullets per shot. The config extends
 * the long-range config with a bullet count and a spreading angle. The module copies both values
 * into readonly fields and also keeps its own reference to the asset, because the base class's
 * config field is private.
 */
using System;
using UnityEngine;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using Random = UnityEngine.Random;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
       fileName = "GunMultiLongRangeDamageModuleConfig",
       menuName = "Configs/GunsConfigs/DamageModules/Multi Long Range",
       order = 1)]
    [System.Serializable]
    public class GunMultiLongRangeDamageModuleConfig : GunLongRangeDamageModuleConfig
    {
        public int BulletsPerShoot;
        /// <summary>
        /// The 90 applies to newly created assets; an existing asset keeps its serialized value.
        /// </summary>
        public float SpreadingAngle = 90;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunMultiLongRangeDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunMultiLongRangeDamageModule : GunLongRangeDamageModule
    {
        private readonly float spreadingAngle;
        private readonly int bulletsPerShoot;

        private GunMultiLongRangeDamageModuleConfig config;

        public GunMultiLongRangeDamageModule(GunMultiLongRangeDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            spreadingAngle = config.SpreadingAngle;
            bulletsPerShoot = config.BulletsPerShoot;
            this.config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
            
        }
    }
}
