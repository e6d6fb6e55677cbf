using System;

namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// Ads timer settings as the server gives them, with their version.
    /// </summary>
    [Serializable]
    public class AdsTimersConfig
    {
        public int ConfigVersion;
    }
}
