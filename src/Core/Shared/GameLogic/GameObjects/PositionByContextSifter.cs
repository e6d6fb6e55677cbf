/*
 * Reads a Vector3 stored in the process context under ContextId, passing Vector3.zero to
 * context.Get as the fallback value. The inherited object and NavMesh settings are not used.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Получает позицию из контекста.")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionByContextConfig", menuName = "Configs/EvaluatorConfigs/EvaluateObjectPositionByContextConfig")]
    public class PositionByContextSifter : ContextSiftterVector3Config
    {
        [SerializeField]
        public string ContextId;

        public override Vector3 Evaluate(ProcessContext context)
        {
            return context.Get(ContextId, Vector3.zero);
        }
    }
}
