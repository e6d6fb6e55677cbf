/*
 * Editor asset whose Create turns this config into the client skill that receives a consumable
 * item's remaining uses.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Config of a consumable item's skill.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "SkillConsumableConfig", menuName = "Configs/SkillConfigs/SkillConsumableConfig")]
    public class SkillConsumableConfig : SkillConfig
    {
        /// <summary>
        /// Each call returns a new SkillConsumable, so no two owners share one skill's state.
        /// </summary>
        public override Core.Shared.GameLogic.Configures.ISkill Create(IGameObject owner)
        {
            return new SkillConsumable(this, owner);
        }
    }
}
