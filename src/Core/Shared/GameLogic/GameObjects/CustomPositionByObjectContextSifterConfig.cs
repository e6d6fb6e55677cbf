/*
 * A Vector3 context sifter config whose Evaluate returns Vector3.zero without reading the context.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("сифтер, который достает из контекста объекта вектор3")]
    public class CustomPositionByObjectContextSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            return Vector3.zero;
        }
    }
}
