/*
 * Serializable pair of minimap corner points, with a size computed on first access and cached.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap
{
    [Serializable]
    public class Bounds
    {
        [SerializeField]
        private Vector2 leftBottom;
        [SerializeField]
        private Vector2 rightTop;

        private Vector2? size;

        public Vector2 RightTop
        {
            get { return rightTop; }
        }

        public Vector2 LeftBottom
        {
            get { return leftBottom; }
        }

        public Vector2 Size
        {
            get
            {
                if (!size.HasValue)
                {
                    var boundsSize = RightTop - LeftBottom;
                    // Absolute values make the size independent of corner order: corners (10,20)
                    // and (-30,50) give (40,30).
                    boundsSize.x = Mathf.Abs(boundsSize.x);
                    boundsSize.y = Mathf.Abs(boundsSize.y);
                    size = boundsSize;
                }
                return size.Value;
            }
        }
    }
}
