/*
 * Versioned config asset whose data is the OffersConfigs list of the injected OffersConfigApi,
 * while the version logic comes from the base class.
 */
using System.Collections.Generic;
using Core.Constants.PlayFabConstants;
using UnityEngine;
using Zenject;

namespace Core.Configs.Monetization.Ads
{
    [CreateAssetMenu(fileName = nameof(OffersConfigsVersioned), menuName = ConfigurationsMenu.MENU_NAME + "/" + "Ads" + "/" + nameof(OffersConfigsVersioned))]
    public class OffersConfigsVersioned : GameDataVersionedConfig<List<OfferConfig>>, IServerConfig
    {
        [Inject]
        private OffersConfigApi _offersApi;

        /// <summary>
        /// Reads _offersApi on each call, so Zenject has to inject it before the data is first
        /// requested.
        /// </summary>
        protected override List<OfferConfig> GetConfigData()
        {
            return _offersApi.OffersConfigs;
        }
    }
}
