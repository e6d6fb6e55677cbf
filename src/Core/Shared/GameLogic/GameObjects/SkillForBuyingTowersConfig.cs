using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Config of the skill that buys and builds a tower.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SkillForBuyingTowersConfig", menuName = "Configs/SkillConfigs/SkillForBuyingTowersConfig")]
    public class SkillForBuyingTowersConfig : SkillConfig
    {
    }
}
