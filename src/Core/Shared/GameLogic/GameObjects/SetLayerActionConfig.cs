/*
 * Sets the Unity layer of one game object to LayerIndex. The object is found in the process
 * context under the decimal string of the Target integer.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Сетает леер геймобджекту")]
    public class SetLayerActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("Target", "Тот, чья тима будет взята")]
        [ShowObjectId] public int Target;

        [SerializeField]
        [SerializeFieldName("LayerIndex", "Индекс слоя")]
        public int LayerIndex;

        public SetLayerActionConfig()
        {
        }

        public override void Use(ProcessContext context)
        {
            // The integer id becomes a string key, so Target 3, for example, looks up the context
            // entry "3".
            var gameObject = context.Get<IGameObject>((Target).ToString());
            gameObject.gameObject.layer = LayerIndex;
        }
    }
}
