/*
 * Serializable nested skill data: each state logic group holds skill types, and each type holds
 * skills with an integer priority and extra condition configs. These classes only hold data and
 * evaluate nothing.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
    [Serializable]
    public class SkillConfigWithType
    {
        public string Name;
        public StateLogic StateLogic;
        public SkillsWithTypes[] SkillsWithTypes;
    }
    
    [Serializable]
    public class SkillsWithTypes
    {
        public string Name;
        public SkillType SkillType;
        public SkillsWithPriorities[] SkillsWithPriorities;
    }
    
    [Serializable]
    public class SkillsWithPriorities
    {
        public string Name;
        public SkillConfig SkillConfig;
        public int Priority;
        public ConditionConfig[] AdditionalConditions;
    }
}
