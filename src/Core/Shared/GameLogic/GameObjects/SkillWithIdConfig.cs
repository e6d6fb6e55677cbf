using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Config of a skill that an object casts by its id.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SkillWithIdConfig", menuName = "Configs/SkillConfigs/SkillWithIdConfig")]
    public class SkillWithIdConfig : SkillConfig
    {
    }
}
