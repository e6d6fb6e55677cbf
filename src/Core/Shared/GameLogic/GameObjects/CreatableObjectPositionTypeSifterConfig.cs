/*
 * A Vector3 context sifter config whose Evaluate returns Vector3.zero for every context and
 * ignores the inherited object and NavMesh settings.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("Устанавливает позицию для спавна башни, согласно переданным в контекст данным об NodeId и BuildableAreaAid")]
    public class CreatableObjectPositionTypeSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            return Vector3.zero;
        }
    }
}
