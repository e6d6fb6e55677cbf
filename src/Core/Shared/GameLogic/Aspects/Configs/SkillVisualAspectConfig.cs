/*
 * Config tying ISkillVisualAspect to SkillVisualAspect with no fields of its own.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "SkillVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/SkillVisualAspect", order = 1)]
    [System.Serializable]
    public class SkillVisualAspectConfig : AspectConfigBase<ISkillVisualAspect, SkillVisualAspect>
    {
    }
}
