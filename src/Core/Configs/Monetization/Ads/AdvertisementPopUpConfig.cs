using System;

namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// One popup shown at an offer stage.
    /// </summary>
    [Serializable]
    public class AdvertisementPopUpConfig
    {
    }
}
