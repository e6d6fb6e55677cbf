namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// Holds the ads settings received from the server; bound in the container and injected into
    /// the ads config.
    /// </summary>
    public class AdsApi
    {
        public AdsTimersConfig AdsConfig { get; set; } = new AdsTimersConfig();
    }
}
