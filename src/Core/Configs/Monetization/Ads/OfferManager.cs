using System.Collections.Generic;
using Core.ConfigsSystem.Api;
using Core.ConfigsSystem.Monoinstallers;
using Core.ConfigsSystem.Staging;
using Core.Constants.PlayFabConstants;
using Core.GameCloudManager;
using Core.Monetization.PopUps;
using Core.Monetization.Products;
using Core.Server;
using Core.Utils.Math;
using PlayFab;
using Shared.Core.ConfigsSystem.CustomModules;
using UnityEngine;
using Zenject;

namespace Core.Configs.Monetization.Ads
{
    /// <summary>
    /// Server variables for staging come from the injected OffersApi.
    /// </summary>
    [CreateAssetMenu(fileName = nameof(OfferManager), menuName = ConfigurationsMenu.MENU_NAME + "/" + nameof(OfferManager))]
    public class OfferManager : StagingGameData, IServerConfig
    {
        [Inject]
        private OffersApi _offersApi;

        /// <summary>
        /// Returns whatever OffersApi.Data holds. Before injection _offersApi is null and this
        /// throws.
        /// </summary>
        public override Dictionary<string, object> GetServerVariables()
        {
            return _offersApi.Data;
        }
    }
}
