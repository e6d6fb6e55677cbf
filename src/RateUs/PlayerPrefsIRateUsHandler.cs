/*
 * Stores the rate-us prompt state locally through static PlayerPrefsHandler methods. Load reads
 * the build version, the block value and the show count into a new RateUs object. Save writes back
 * only the arguments that are not null.
 */
using static Core.Client;
using JetBrains.Annotations;

namespace RateUs
{
    /// <summary>
    /// Обработчик данных о "посмотреть RateUs" с помощью PlayerPrefs (локально)
    /// </summary>
    /// <inheritdoc />
    public class PlayerPrefsIRateUsHandler : IRateUsHandler
    {
        /// <summary>
        /// Each call reads the stored values again and returns a new object, so editing the result
        /// has no effect until Save is called.
        /// </summary>
        public RateUs Load()
        {
            var rateUs = new RateUs
            {
                BuildVersionRateUs = PlayerPrefsHandler.GetBuildVersionRateUs(),
                BlockDataShowRateUs = PlayerPrefsHandler.GetBlockDataShowRateUs(),
                CountShowRateUs = PlayerPrefsHandler.GetCountShowRateUs()
            };

            return rateUs;
        }

        /// <summary>
        /// All parameters default to null, so a caller can update a single value. For example,
        /// Save(countShowRateUs: 3) writes only the count and leaves the build version and block
        /// value as stored.
        /// </summary>
        public void Save([CanBeNull] string buildVersionRateUs = null, float? blockDataShowRateUs = null, int? countShowRateUs = null)
        {
            if (buildVersionRateUs != null)
            {
                PlayerPrefsHandler.SaveBuildVersionRateUs(buildVersionRateUs);
            }

            if (blockDataShowRateUs != null)
            {
                PlayerPrefsHandler.SaveBlockDataShowRateUs(blockDataShowRateUs.Value);
            }

            if (countShowRateUs != null)
            {
                PlayerPrefsHandler.SaveCountShowRateUs(countShowRateUs.Value);
            }
        }
    }
}
