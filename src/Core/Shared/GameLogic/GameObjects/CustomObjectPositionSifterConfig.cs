/*
 * Looks up an IGameObject in the process context under ContextId and returns a point
 * DistanceOfAnObject along its GetDirectionSmart direction. The point is ahead of the object, or
 * behind it when OnTheBackOfAnObject is set. A missing object gives Vector3.zero.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Shared.GameLogic.GameObjects
{
    [SerializeConfigInfo("Достаёт позицию IGameObject из контекста, согласно идентификатору")]
    public class CustomObjectPositionSifterConfig : ContextSiftterVector3Config
    {
        [SerializeField]
        public string ContextId;
        [SerializeField]
        public float DistanceOfAnObject;
        [SerializeField]
        public bool OnTheBackOfAnObject;

        public override Vector3 Evaluate(ProcessContext context)
        {
            var gameObject = context.Get(ContextId, (IGameObject)null);
            if (gameObject == null)
            {
                return Vector3.zero;
            }
            var position = gameObject.Position;

            // For example, an object at the origin facing +z with a distance of 2 gives (0, 0, 2),
            // or (0, 0, -2) when placed behind.
            if (OnTheBackOfAnObject)
            {
                position -= gameObject.GetDirectionSmart() * DistanceOfAnObject;
            }
            else
            {
                position += gameObject.GetDirectionSmart() * DistanceOfAnObject;
            }

            // The NavMesh is sampled at the object's own position, not at the offset point, within
            // 5 units and with area mask 1. On success the offset is reapplied from the snapped
            // point, so the result itself may lie off the mesh. On failure the unsnapped offset
            // point is kept.
            if (SampleToNavmesh && NavMesh.SamplePosition(gameObject.Position, out var hit, 5f, 1))
            {
                if (OnTheBackOfAnObject)
                {
                    position = hit.position - gameObject.GetDirectionSmart() * DistanceOfAnObject;
                }
                else
                {
                    position = hit.position + gameObject.GetDirectionSmart() * DistanceOfAnObject;
                }
            }

            return position;
        }
    }
}
