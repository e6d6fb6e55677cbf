/*
 * Condition that succeeds when the target belongs to at least one of the configured object groups.
 */
using System.Linq;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckGroupConditionConfig", menuName = "Configs/Condition/CheckGroupConditionConfig")]
    [System.Serializable]
    [SerializeConfigInfo("Проверяет соответсвие некоторым группам, и если есть хоть одно совпадение то вернем рту")]
    public class CheckGroupConditionConfig : ConditionConfig
    {
        [SerializeField]
        [SerializeFieldName("ObjectGroups", "группы, которые необходимо проверить")]
        public ObjectGroup[] ObjectGroups;
        
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            // Stops at the first matching group, so the order of ObjectGroups changes only how
            // soon it returns, not the result.
            foreach (var group in ObjectGroups)
            {
                // Uses LINQ Contains on the target's groups, which compares with default equality.
                if (target.GetGroups.Contains(group))
                {
                    return true;
                }
            }

            // An empty ObjectGroups array, or no shared group, gives false.
            return false;
        }
    }
}
