/*
 * Adds an area effect to the to-target damage module. The config chooses how AOE damage is
 * computed, the value used for that, and the radius. Create builds a GunToTargetAOEDamageModule,
 * which inherits the raycast flag from GunToTargetDamageModule and keeps its own reference to the
 * asset.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(
         fileName = "GunToTargetAOEDamageModule",
         menuName = "Configs/GunsConfigs/DamageModules/To Target with AOE DamageModule",
         order = 1)]
    [System.Serializable]
    public class GunToTargetAOEDamageModuleConfig : GunToTargetDamageModuleConfig
    {
        [Tooltip("Каким образом считать урон от АОЕ")]
        [SerializeField] public AOEDamageMode AoeDamageMode;
        [Tooltip("Значение для просчёта. Если процент то 0-1f (это 0-100%).")]
        [SerializeField] public float DamgeValue;
        [Tooltip("Радиус АОЕ")]
        [SerializeField] public float AOERadius;

        public override GunDamageModule Create(IGun gun, IGameObject owner, float damageModificator)
        {
            return new GunToTargetAOEDamageModule(this, gun, owner, damageModificator);
        }

        /// <summary>
        /// Percent is the only mode here, so DamgeValue is read as a fraction; for example, 0.25
        /// means 25%.
        /// </summary>
        public enum AOEDamageMode
        {
            Percent = 0,
        }
    }

    public class GunToTargetAOEDamageModule : GunToTargetDamageModule
    {
        private GunToTargetAOEDamageModuleConfig config;

        public GunToTargetAOEDamageModule(GunToTargetAOEDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator)
            : base(config, gun, owner, damageModificator)
        {
            this.config = config;
        }
    }
}
