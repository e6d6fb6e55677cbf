/*
 * Returns the position of the object that TargetSifter picks from the context. When
 * SampleToNavmesh is set and sampling succeeds, the position is snapped to the nearest NavMesh
 * point within 5 units. Neither TargetSifter nor its result is null-checked, so both must be
 * present. The inherited GameObjectSifter and GameObjectId are not read here.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Получается позицию указанного объекта")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionConfig", menuName = "Configs/ContextSifts/EvaluateObjectPositionConfig")]
    public class ObjectPositionByObjectSifterSifterConfig : ContextSiftterVector3Config
    {
        [SerializeField]
        public ContextSiftterIGameObjectConfig TargetSifter;

        public override Vector3 Evaluate(ProcessContext context)
        {
            var sifter = TargetSifter;
            var gameObject = sifter.Evaluate(context);
            var position = gameObject.Position;

            if (SampleToNavmesh && NavMesh.SamplePosition(position, out var hit, 5f, 1))
            {
                position = hit.position;
            }

            return position;
        }
    }
}
