/*
 * Config and module for a splash gun that hits within a sector: DamageAngle limits the angle, and
 * HeightScale times DamageRange limits the vertical reach. Create builds a
 * GunSplashSectorDamageModule, which copies both values into readonly fields, so later edits to
 * the asset are not seen by it.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunSplashSectorDamageModule",
         menuName = "Configs/GunsConfigs/DamageModules/Splash Sector",
         order = 1)]
    [Serializable]
    public class GunSplashSectorDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField]
        [Tooltip("Максимальный угол, по которому дамажит оружие")]
        public float DamageAngle;

        /// <summary>
        /// With a DamageRange of 6 and the default of 1, the vertical reach is 6; a value of 0.5
        /// would halve it to 3.
        /// </summary>
        [SerializeField]
        [Tooltip("Определяет высоту(вниз или вверх) на которую дамажит модуль. перемножается с DamageRange")]
        public float HeightScale = 1f;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunSplashSectorDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunSplashSectorDamageModule : GunDamageModule
    {
        private readonly float  damageAngle;
        private readonly float heightScale;

        public GunSplashSectorDamageModule(GunSplashSectorDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            damageAngle = config.DamageAngle;
            heightScale = config.HeightScale;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
