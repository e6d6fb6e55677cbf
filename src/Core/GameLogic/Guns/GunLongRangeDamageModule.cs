/*
 * Config asset and module for a long-range gun. The config adds a horizontal spread angle. Create
 * builds a GunLongRangeDamageModule that keeps a reference to the asset rather than a copy of its
 * values. The module's field is private, so GunMultiLongRangeDamageModule stores its own
 * reference.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunLongRangeDamageModuleConfig",
         menuName = "Configs/GunsConfigs/DamageModules/Long Range",
         order = 1)]
    [System.Serializable]
    public class GunLongRangeDamageModuleConfig : GunDamageModuleConfig
    {
        /// <summary>
        /// This is half the full cone, measured to each side of the aim direction, so a value of 5
        /// gives a 10-degree total spread.
        /// </summary>
        [SerializeField]
        [Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
        public float SpreadAngel;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunLongRangeDamageModule(this, gun, owner, damageModificator);
        }
    }

    public class GunLongRangeDamageModule : GunDamageModule
    {
        private GunLongRangeDamageModuleConfig config;

        public GunLongRangeDamageModule(GunLongRangeDamageModuleConfig config, IGun gun, IGameObject owner,
            float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }

        public override void MakeShoot(Vector3 direction)
        {
        }
    }
}
