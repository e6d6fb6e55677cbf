/*
 * Plain data holder that groups a tower type id with the node id and the buildable area id it
 * refers to, all filled by the constructor.
 */
using Core.Shared.Visual;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class BuyableTowersSkillData
    {
        public string TypeId;
        public int NodeId;
        public int BuildableAreaId;

        public BuyableTowersSkillData(string typeId, int nodeId, int buildableAreaId)
        {
            TypeId = typeId;
            NodeId = nodeId;
            BuildableAreaId = buildableAreaId;
        }
    }
}
