/*
 * Settings asset for the CastSkillOnDeathAspect component. It holds two lists of skills with
 * context, one for the killer and one for the object itself.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CastSkillOnDeath", 
        menuName = "Configs/AspectConfigs/CastSkillOnDeath/CastSkillOnDeath")]
    [System.Serializable]
    public class CastSkillOnDeathConfig : AspectConfigBase<ICastSkillOnDeathAspect, CastSkillOnDeathAspect>
    {
        /// <summary>
        /// Serialized arrays, and a list can be left empty in the asset.
        /// </summary>
        [SerializeField]
        public TrapAspects.SkillsWithContext[] SkillsCastedByKiller;

        [SerializeField]
        public TrapAspects.SkillsWithContext[] SkillsCastedBySelf;
    }
}
