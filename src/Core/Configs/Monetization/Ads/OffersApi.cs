using System.Collections.Generic;

namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// Holds the offers' server variables; bound in the container and injected into OfferManager.
    /// </summary>
    public class OffersApi
    {
        public Dictionary<string, object> Data { get; set; } = new Dictionary<string, object>();
    }
}
