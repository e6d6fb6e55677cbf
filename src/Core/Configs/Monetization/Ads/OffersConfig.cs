/*
 * Versioned table of OfferConfig rows loaded from the title data key OFFERS_COOLDOWNS;
 * DataProvider builds a new ConfigTitleDataProvider each time it is read.
 */
using Core.Constants.PlayFabConstants;
using UnityEngine;

namespace Core.Configs.Monetization.Ads
{
    [CreateAssetMenu(fileName = nameof(OffersConfig), menuName = ConfigurationsMenu.MENU_NAME + "/" + nameof(OffersConfig))]
    public class OffersConfig:GameTableVersionedConfig<OfferConfig>, IServerConfig
    {
        public override IGameDataProvider DataProvider => new ConfigTitleDataProvider(PlayFabTitleData.OFFERS_COOLDOWNS, false, true);
    }
}
