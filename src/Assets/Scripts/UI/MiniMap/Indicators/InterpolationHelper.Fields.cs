using System.Collections.Generic;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial class InterpolationHelper
    {
        /// <summary>
        /// Recorded positions not yet played back, oldest first.
        /// </summary>
        private Queue<InterpolationPoint> points;

        /// <summary>
        /// The two points that the playback time lies between.
        /// </summary>
        private InterpolationPoint start;
        private InterpolationPoint end;
    }
}
