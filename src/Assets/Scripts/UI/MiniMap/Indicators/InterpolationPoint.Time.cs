namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial struct InterpolationPoint
    {
        /// <summary>
        /// Time.time when the position was recorded.
        /// </summary>
        public float Time { get; set; }
    }
}
