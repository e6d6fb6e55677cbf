using UnityEngine;
using UnityEngine.AI;

namespace Shared.UnityHelpers
{
    /// <summary>
    /// NavMesh look-ups shared by the visuals.
    /// </summary>
    public static class NavMeshHelper
    {
        /// <summary>
        /// Nearest NavMesh point within range of the position, or the position itself when there
        /// is none.
        /// </summary>
        public static Vector3 FindNavmeshPoint(Vector3 position, float range)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(position, out hit, range, NavMesh.AllAreas))
            {
                return hit.position;
            }

            return position;
        }
    }
}
