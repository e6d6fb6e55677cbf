/*
 * Indexes straight into the array field, so an out-of-range index throws as normal array access
 * does.
 */
using System;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public partial struct Vector3_Array2D
    {
        public Vector3 this[int _idx]
        {
            get { return array[_idx]; }
            set { array[_idx] = value; }
        }
    }
}
