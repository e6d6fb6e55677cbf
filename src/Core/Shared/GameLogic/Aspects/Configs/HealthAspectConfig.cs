/*
 * Health tuning for HealthAspect. New assets get a miss modifier and extra health of 0,
 * IsDealDamage true, a regeneration delay of 1 and a health update delay of 0.15. MaxHealth and
 * the incoming damage and heal modifiers have no initializer.
 */
using System.Dynamic;
using Core.Shared.ComplexValue;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "HealthAspect", menuName = "Configs/AspectConfigs/HealthAspectConfigs/HealthAspect")]
    [System.Serializable]
    public class HealthAspectConfig : AspectConfigBase<IHealthAspect, HealthAspect>
    {
        [SerializeField] public ComplexFloatData MaxHealth;
        public ComplexFloatData ChanceMissModificator = new ComplexFloatData() {BaseValue = 0};
        public ComplexBoolData IsDealDamage = new ComplexBoolData() { BaseValue = true };
        [SerializeField] public ComplexFloatData IncomingDamageModificator;
        [SerializeField] public ComplexFloatData HealModificator;
        public ComplexFloatData ExtraHealth = new ComplexFloatData() { BaseValue = 0 };
        [SerializeField] public float RegenerationDelay = 1.0f;
        [SerializeField] public float HealthUpdateDelay = 0.15f;
    }
}
