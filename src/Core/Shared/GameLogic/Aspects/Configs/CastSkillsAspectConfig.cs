/*
 * Settings asset for the CastSkillsAspect component. It holds complex values for reload and global
 * cooldown scaling and for whether casting is allowed, plus flags for which kinds of skill to
 * create in advance.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CastSkillsAspect", menuName = "Configs/AspectConfigs/CastSkillAspectConfigs/CastSkillsAspect")]
    [Serializable]
    public class CastSkillsAspectConfig : AspectConfigBase<ICastSkillsAspect, CastSkillsAspect>
    {
        /// <summary>
        /// Has no initializer, unlike GlobalCoolDownModificator, so its starting data is whatever
        /// ComplexFloatData defaults to.
        /// </summary>
        [SerializeField]
        public ComplexFloatData ReloadingModificator;
        
        [SerializeField]
        public bool PreCreateConsumables;
        
        [SerializeField]
        public bool PreCreateUltimates;
        
        [SerializeField]
        public bool PreCreateAbilities;
        
        /// <summary>
        /// Casting is allowed by default, because the base value is true.
        /// </summary>
        [SerializeField]
        public ComplexBoolData IsAbleCastSkills = new ComplexBoolData()
        {
            BaseValue = true,
        };
        
        /// <summary>
        /// The base value is 1, which the asset can override.
        /// </summary>
        [SerializeField]
        public ComplexFloatData GlobalCoolDownModificator = new ComplexFloatData()
        {
            BaseValue = 1f,
        };
    }
}
