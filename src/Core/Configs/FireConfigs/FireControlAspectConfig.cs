/*
 * Settings asset that binds IFireControlAspect to FireControlAspect. Most switches are
 * ComplexBoolData or ComplexFloatData with a BaseValue seeded here, so new assets start with
 * rotation, firing and target search allowed, a damage value of 1.0 and backpack reloading off.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using UnityEngine;

namespace Core.Configs.FireConfigs
{
    [Serializable]
    [CreateAssetMenu(fileName = "FireControlAspect", menuName = "Configs/AspectConfigs/FireAspectConfigs/FireControlAspect")]
    public class FireControlAspectConfig : AspectConfigBase<IFireControlAspect, FireControlAspect>
    {
        [SerializeField] 
        public float FireCtrlSyncDelay;
        /// <summary>
        /// All three capability switches below start with BaseValue true, so a fresh asset does not
        /// block anything until a designer turns a switch off.
        /// </summary>
        [SerializeField]
        public ComplexBoolData IsAbleRotationAndFiringModificator = new ComplexBoolData
        {
            BaseValue = true
        };
        
        
        [SerializeField]
        public ComplexBoolData IsAbleFiringModificator = new ComplexBoolData
        {
            BaseValue = true
        };
        [SerializeField]
        public ComplexBoolData IsAbleSearchTargetModificator = new ComplexBoolData
        {
            BaseValue = true
        };
        /// <summary>
        /// The base of 1.0 is the starting value for new assets; existing assets keep whatever was
        /// serialized.
        /// </summary>
        [SerializeField]
        public ComplexFloatData FireDamageModificator = new ComplexFloatData
        {
            BaseValue = 1.0f
        };
        [SerializeField] 
        public ComplexBoolData ReloadingInBackpack = new ComplexBoolData
        {
            BaseValue = false
        };

        /// <summary>
        /// Unlike the Complex fields above, this is a plain bool stored directly in the asset.
        /// </summary>
        [SerializeField]
        public bool SearchTargetsWhileNotFiring = true;
    }
}
