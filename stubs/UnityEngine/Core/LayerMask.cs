// Stand-in for the Unity engine (UnityEngine.LayerMask): a bit mask of layers.
using System;

namespace UnityEngine
{
    /// <summary>A set of layers as bits of an int.</summary>
    [Serializable]
    public struct LayerMask
    {
        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }
    }
}
