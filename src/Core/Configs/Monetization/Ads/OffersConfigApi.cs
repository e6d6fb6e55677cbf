using System.Collections.Generic;

namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// Holds the offer configs received from the server; bound in the container and injected
    /// into OffersConfigsVersioned.
    /// </summary>
    public class OffersConfigApi
    {
        public List<OfferConfig> OffersConfigs { get; set; } = new List<OfferConfig>();
    }
}
