/*
 * Condition asset holding a key for a context lookup. The two-object GetCondition takes no context
 * argument; it logs an error and returns false.
 */
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CheckOwnerInContextObjectConditionConfig", menuName = "Configs/Condition/CheckOwnerInContextObjectConditionConfig")]
    [SerializeConfigInfo("")]
    [Serializable]
    public class CheckOwnerInContextObjectConditionConfig : ConditionConfig
    {
        [SerializeFieldName("Key", "ключ, по которому достаем из контекста руут обжекта")]
        [SerializeField]
        public string Key;

        /// <summary>
        /// Every call logs an error, so a condition set up this way always fails and writes to the
        /// log each time it is checked.
        /// </summary>
        public override bool GetCondition(IGameObject caster, IGameObject target)
        {
            Debug.LogError("Can't identify method!");
            
            return false;
        }
    }
}
