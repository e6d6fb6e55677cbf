/*
 * ScriptableObject config that reads both its version and its data from the AdsConfig of the
 * injected AdsApi, so the version it reports belongs to the same object it returns.
 */
using Core.Constants.PlayFabConstants;
using UnityEngine;
using Zenject;

namespace Core.Configs.Monetization.Ads
{
    [CreateAssetMenu(fileName = "adsManager", menuName = ConfigurationsMenu.MENU_NAME + "/" + ConfigurationsMenu.INTERNAL_ADS_MENU + "/" + "Common Settings/AdsManagerConfiguration")]
    public class AdsManagerConfiguration : GameDataVersionedConfig<AdsTimersConfig>, IServerConfig
    {
        [Inject]
        private AdsApi _adsApi;
        
        /// <summary>
        /// Zenject must inject _adsApi before this method or GetConfigData runs, because both read
        /// it on every call.
        /// </summary>
        public override int GetConfigVersion(bool force = false)
        {
            return _adsApi.AdsConfig.ConfigVersion;
        }

        protected override AdsTimersConfig GetConfigData()
        {
            return _adsApi.AdsConfig;
        }
    }
}
