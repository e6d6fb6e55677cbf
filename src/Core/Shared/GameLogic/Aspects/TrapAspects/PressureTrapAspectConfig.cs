/*
 * Asset holding a pressure trap's settings: the press delay, the condition for a press, its skill
 * list and the accepted object groups. It can be created from the Configs menu.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.Core.Groups;

namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "PressureTrapAspect", menuName = "Configs/AspectConfigs/TrapsAspectConfigs/PressureTrapAspect")]
    public class PressureTrapAspectConfig : AspectConfigBase<ITrapAspect, PressureTrapAspect>
    {
        #region Custom Options

        /// <summary>
        /// New assets start with a delay of 5.
        /// </summary>
        public float PressDelay = 5f;
        public ConditionConfig PressCondition;
        public List<SkillsWithContext> Skills = new List<SkillsWithContext>();
        public ObjectGroupsConfig AvaileableGroups;
        #endregion
    }
}
