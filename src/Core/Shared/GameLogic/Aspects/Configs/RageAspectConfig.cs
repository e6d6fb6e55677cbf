/*
 * Designer data for RageAspect, whose StartAspect copies MaxRage, ChangingRagePerIteration and the
 * three RagePer values into per-user runtime values.
 */
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RageAspect", menuName = "Configs/AspectConfigs/RageAspectConfigs/RageAspect")]
    public class RageAspectConfig : AspectConfigBase<IRageAspect, RageAspect>
    {
        [SerializeField] public ComplexFloatData MaxRage;
        [SerializeField] public ComplexFloatData ChangingRagePerIteration;
        /// <summary>
        /// A plain float, unlike the ComplexFloatData fields, so it is not initialized per user.
        /// </summary>
        [SerializeField] public float PassiveRageUpdatingTimeout;

        [SerializeField] public ComplexFloatData RagePerDealingDamage;
        [SerializeField] public ComplexFloatData RagePerDealingHeal;
        [SerializeField] public ComplexFloatData RagePerReceivedDamage;
        [SerializeField] public ComplexFloatData RageByWeaponInSecond;
        
        /// <summary>
        /// RageAspect does not read these bounds, which default to 0.01 and 1.0.
        /// </summary>
        [Header("WeaponsUpdatableElements")] 
        [SerializeField] public float MinUpdateValue = 0.01f;
        [SerializeField] public float MaxUpdateValue = 1.0f;
        
    }
}
