/*
 * Unity asset config, created from the Configs menu, that pairs IBonusAspect with BaseBonusAspect
 * and holds the permitted targeting groups, the bonus skills and the bonus type.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BonusAspect",menuName = "Configs/AspectConfigs/BonusAspects/BonusAspect")]
    public class BonusAspectConfig : AspectConfigBase<IBonusAspect,BaseBonusAspect>
    {
        [SerializeField]
        public TargetingGroupsConfig PermitedGroups;

        [SerializeField]
        public SkillsWithContext[] BonusSkills;

        [SerializeField]
        public InGameBonusType BonusType;
    }
}
