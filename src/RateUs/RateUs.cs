namespace RateUs
{
    /// <summary>
    /// Saved state of the rate-us window: the build it was last shown for, the times (JavaScript-style
    /// milliseconds) before which it stays hidden, and how often it has been shown.
    /// </summary>
    public class RateUs
    {
        public string BuildVersionRateUs { get; set; }

        public float BlockDataShowRateUs { get; set; }

        public int CountShowRateUs { get; set; }

        public int ShowInCurrentBuild { get; set; }

        public float BlockDataInYearRateUs { get; set; }
    }
}
