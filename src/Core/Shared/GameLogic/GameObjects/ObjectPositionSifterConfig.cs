/*
 * Returns the position of the context object named by GameObjectId, optionally snapped to the
 * NavMesh.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using System;
    using UnityEngine;
    using UnityEngine.AI;
    using Aspects;

    [Serializable]
    [SerializeConfigInfo("Получается позицию указанного объекта")]
    [CreateAssetMenu(fileName = "EvaluateObjectPositionConfig", menuName ="Configs/ContextSifts/EvaluateObjectPositionConfig")]
    public partial class ObjectPositionSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            Vector3 result = context.Get<IGameObject>(GameObjectId.ToString()).Position;

            if (SampleToNavmesh)
            {
                NavMeshHit hit;
                // Searches within 5 units using area mask 1; on a miss the raw object position is
                // kept.
                if (NavMesh.SamplePosition(result, out hit, 5.0f, 1))
                {
                    result = hit.position;
                }
            }
            return result;
        }
    }
}
