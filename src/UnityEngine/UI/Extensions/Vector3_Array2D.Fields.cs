using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public partial struct Vector3_Array2D
    {
        /// <summary>
        /// One row of a two-dimensional array of points.
        /// </summary>
        [SerializeField]
        public Vector3[] array;
    }
}
