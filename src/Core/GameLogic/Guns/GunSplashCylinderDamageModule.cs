/*
 * Config and module for a splash gun whose damage area is a cylinder. Per the header, the
 * cylinder's radius is the gun's radius, and HeightScale multiplies DamageRange to set its
 * vertical reach. Create builds the module, which copies the offset and the height scale once at
 * construction.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunSplashCylinderDamageModule",
         menuName = "Configs/GunsConfigs/DamageModules/Splash Cylinder",
         order = 1)]
    [Serializable]
    public class GunSplashCylinderDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField]
        [Header("Радиус оружия - это радиус цилиндра.")]
        [Tooltip("Максимальный угол, по которому дамажит оружие")]
        public float CylinderOffcet;

        /// <summary>
        /// For example, a DamageRange of 4 with a HeightScale of 0.5 reaches 2 units up or down;
        /// the default of 1 makes the reach equal to the range.
        /// </summary>
        [SerializeField]
        [Tooltip("Определяет высоту(вниз или вверх) на которую дамажит модуль. перемножается с DamageRange")]
        public float HeightScale = 1f;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunSplashCylinderDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunSplashCylinderDamageModule : GunDamageModule
    {
        private float offcet;
        private readonly float heightScale;

        public GunSplashCylinderDamageModule(GunSplashCylinderDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            offcet = config.CylinderOffcet;
            heightScale = config.HeightScale;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
