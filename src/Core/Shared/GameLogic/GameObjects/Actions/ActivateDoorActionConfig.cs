using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// -/- Экшен, который активирует конфиг двери
    /// </summary>
    [System.Serializable]
    public class ActivateDoorActionConfig : ActionConfig
    {
        /// <summary>
        /// конфиг ключа по которой нашли дверь
        /// </summary>
        [SerializeField]
        public ContextSiftterIGameObjectConfig Target;

        /// <summary>
        /// id конфига ключа по которой нашли дверь
        /// </summary>
        [SerializeField]
        public string ValueId;

        /// <inheritdoc />
        public override void Use(ProcessContext processContext)
        {

        }
    }
}
