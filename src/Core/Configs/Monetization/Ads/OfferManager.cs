/*
 * Staging data asset whose server variables are the Data dictionary of the injected OffersApi;
 * Zenject must fill _offersApi before GetServerVariables is called.
 */
using System.Collections.Generic;
using Core.Constants.PlayFabConstants;
using PlayFab;
using UnityEngine;
using Zenject;

namespace Core.Configs.Monetization.Ads
{
    [CreateAssetMenu(fileName = nameof(OfferManager), menuName = ConfigurationsMenu.MENU_NAME + "/" + nameof(OfferManager))]
    public class OfferManager : StagingGameData, IServerConfig
    {
        [Inject]
        private OffersApi _offersApi;

        public override Dictionary<string, object> GetServerVariables()
        {
            return _offersApi.Data;
        }
    }
}
