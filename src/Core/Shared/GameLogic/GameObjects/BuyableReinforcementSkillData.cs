/*
 * Plain data holder that pairs a skill id with a way id, which is an empty string when the caller
 * omits it.
 */
using Core.Shared.Visual;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class BuyableReinforcementSkillData
    {
        public string SkillId;
        public string WayId;

        public BuyableReinforcementSkillData(string skillId, string wayId = "")
        {
            SkillId = skillId;
            WayId = wayId;
        }
    }
}
