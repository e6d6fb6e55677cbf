/*
 * A Vector3 context sifter config whose Evaluate, its IContextSift<Vector3> implementation,
 * returns Vector3.zero and never reads the context or the inherited settings.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("Достаёт позицию IGameObject из контекста, согласно идентификатору")]
    public class CustomPositionObjectByObjectContextSifterConfig : ContextSiftterVector3Config
    {
        #region Implementation of IContextSift<out Vector3>

        public override Vector3 Evaluate(ProcessContext context)
        {
            return Vector3.zero;
        }

        #endregion
    }
}
