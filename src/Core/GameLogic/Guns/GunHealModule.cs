/*
 * Config asset and module for a healing gun. Create builds a GunHealModule from this asset plus
 * the caller's gun, owner and damage modifier, and the module copies the raycast flag from the
 * config when it is constructed.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
        fileName = "GunHealModule",
        menuName = "Configs/GunsConfigs/DamageModules/Heal Module",
        order = 1)]
    [System.Serializable]
    public class GunHealModuleConfig : GunDamageModuleConfig
    {
        /// <summary>
        /// Copied once in the module's constructor, so changing the asset later does not affect
        /// modules that already exist.
        /// </summary>
        [SerializeField] public bool RequerRayCast;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunHealModule(this, gun, owner, damageModificator);
        }
    }

    public class GunHealModule : GunDamageModule
    {
        private bool requerRayCast;

        public GunHealModule(GunHealModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            requerRayCast = config.RequerRayCast;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
