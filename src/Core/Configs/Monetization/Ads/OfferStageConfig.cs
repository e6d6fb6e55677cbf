/*
 * Serializable stage number with the popup configs used at that stage.
 */
using System;
using System.Collections.Generic;

namespace Core.Configs.Monetization.Ads
{
    [Serializable]
    public class OfferStageConfig
    {
        public int Stage;

        public List<AdvertisementPopUpConfig> PopupConfig;
    }
}
