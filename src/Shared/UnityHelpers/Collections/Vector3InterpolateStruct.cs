using UnityEngine;

namespace UnityHelpers.Collections
{
    /// <summary>
    /// Interpolation of positions between two history samples: a straight, unclamped blend.
    /// </summary>
    public struct Vector3InterpolateStruct
    {
        public static Vector3 Interpolate(Vector3 from, Vector3 to, float t)
        {
            return Vector3.LerpUnclamped(from, to, t);
        }
    }
}
