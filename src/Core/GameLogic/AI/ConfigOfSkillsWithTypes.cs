using System;
using UnityEngine;

namespace Core.GameLogic.AI
{
    /// <summary>
    /// Asset that groups skills by state logic and skill type, each with a priority, as the bots
    /// and the ability hints read them.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ConfigOfSkillsWithTypes", menuName = "Configs/AIConfigs/ConfigOfSkillsWithTypes")]
    public class ConfigOfSkillsWithTypes : ScriptableObject
    {
        public SkillConfigWithType[] SkillConfigWithTypes = new SkillConfigWithType[0];
    }
}
