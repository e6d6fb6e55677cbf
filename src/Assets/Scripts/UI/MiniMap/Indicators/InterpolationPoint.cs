/*
 * Pairs a world position with a time value; the constructor clears the whole struct before setting
 * both.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial struct InterpolationPoint
    {
        public InterpolationPoint(Vector3 position, float time)
        {
            this = new InterpolationPoint();
            this.Position = position;
            this.Time = time;
        }

        public Vector3 Position { get; set; }
    }
}
