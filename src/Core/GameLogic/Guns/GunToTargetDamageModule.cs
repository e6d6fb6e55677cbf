/*
 * Config and module for the to-target damage type; the config's raycast flag is copied into the
 * module at construction. The AOE and heating modules in this folder derive from both of these
 * classes.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunToTargetDamageModule",
         menuName = "Configs/GunsConfigs/DamageModules/To Target DamageModule",
         order = 1)]
    [System.Serializable]
    public class GunToTargetDamageModuleConfig : GunDamageModuleConfig
    {
        [SerializeField] public bool RequerRayCast;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunToTargetDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunToTargetDamageModule : GunDamageModule
    {
        /// <summary>
        /// This field is private, so the AOE and heating subclasses can't read it directly.
        /// </summary>
        private bool requerRayCast;

        public GunToTargetDamageModule(GunToTargetDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            requerRayCast = config.RequerRayCast;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
