using JetBrains.Annotations;

namespace RateUs
{
    /// <summary>
    /// Loads and saves the rate-us state; a null argument of Save leaves that value as it is.
    /// </summary>
    public interface IRateUsHandler
    {
        RateUs Load();

        void Save([CanBeNull] string buildVersionRateUs = null, float? blockDataShowRateUs = null, int? countShowRateUs = null);
    }
}
