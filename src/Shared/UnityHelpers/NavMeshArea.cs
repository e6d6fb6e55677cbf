using System;
using UnityEngine;

namespace Shared.UnityHelpers
{
    /// <summary>
    /// NavMesh area mask chosen in the inspector.
    /// </summary>
    [Serializable]
    public struct NavMeshArea
    {
        [SerializeField]
        private int value;

        public int Value
        {
            get { return value; }
        }
    }
}
