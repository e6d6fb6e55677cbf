namespace Core.GameLogic.Aspects.MovableAspects.Util
{
    public partial class PositionBuffer
    {
        /// <summary>
        /// Smallest time between two samples used as the divisor when interpolating, so samples
        /// that share a time do not divide by zero.
        /// </summary>
        private const float INTERPOLATE_MIN_TIME_RANGE = 0.001f;

        /// <summary>
        /// How a time between samples is answered: Interpolation blends the two samples around
        /// it, LastValue holds the older sample until the newer one is reached.
        /// </summary>
        public enum InterType
        {
            Interpolation = 0,
            LastValue = 1,
        }
    }
}
