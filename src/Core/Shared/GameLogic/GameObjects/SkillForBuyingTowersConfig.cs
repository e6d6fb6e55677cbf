using System;
using System.Collections.Generic;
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
        /// <summary>
        /// The tower's type, node and building area (a BuyableTowersSkillData), under the names
        /// that the server reads them by.
        /// </summary>
        public override Dictionary<string, object> GenerateDictionary(object parameter)
        {
            var data = (BuyableTowersSkillData)parameter;
            return new Dictionary<string, object>
            {
                {"TypeId", data.TypeId},
                {"NodeId", data.NodeId},
                {"BuildableAreaId", data.BuildableAreaId}
            };
        }
    }
}
