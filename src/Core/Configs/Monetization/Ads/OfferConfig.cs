/*
 * Serializable offer entry: a key plus separate staged popup lists for upgrades and for crystal
 * purchases.
 */
using System;
using System.Collections.Generic;

namespace Core.Configs.Monetization.Ads
{
    [Serializable]
    public class OfferConfig
    {
        public string OfferKey;

        public List<OfferStageConfig> UpgradesConfig;

        public List<OfferStageConfig> CrystalPurchaseConfig;
    }
}
