/*
 * Fills the GameAnalytics settings for iOS and Android from a bundle's build settings, then
 * switches on the GameAnalytics object. It finds each platform's slot in SettingsGA.Platforms. It
 * writes that platform's game and secret keys into the slot and stamps both slots with the PlayFab
 * build version. Only after that does it activate GoGameAnalyticsObject.
 */
using GameAnalyticsSDK;
using UnityEngine;

namespace SolleTia.InGameAnalytics
{
    public class GameAnalyticInitializer : MonoBehaviour
    {
        public GameObject GoGameAnalyticsObject;

        public void UpdateGoGameAnalyticData(SettingsCtrl.BundleIdBuildSettings bundleIdBuildSettings)
        {
            int matchIndex = GetPlatformIndex(RuntimePlatform.IPhonePlayer);
            int otherCustomIndex = GetPlatformIndex(RuntimePlatform.Android);

            GameAnalytics.SettingsGA.UpdateGameKey(matchIndex, bundleIdBuildSettings.IOSStatisticSettings.GameKey);
            GameAnalytics.SettingsGA.UpdateSecretKey(matchIndex, bundleIdBuildSettings.IOSStatisticSettings.SecretKey);

            GameAnalytics.SettingsGA.UpdateGameKey(otherCustomIndex, bundleIdBuildSettings.AndroidStatisticSettings.GameKey);
            GameAnalytics.SettingsGA.UpdateSecretKey(otherCustomIndex, bundleIdBuildSettings.AndroidStatisticSettings.SecretKey);


            // Both platforms get the same build string.
            GameAnalytics.SettingsGA.Build[matchIndex] = Core.Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion;
            GameAnalytics.SettingsGA.Build[otherCustomIndex] = Core.Client.PlayFabSessionController.PlayFabConnectionData.BuildVersion;
            // Activated last, so anything that runs when the object becomes active sees the keys
            // and build already written.
            GoGameAnalyticsObject.SetActive(true);
        }

        /// <summary>
        /// Linear search that returns the first slot whose platform matches. When the platform is
        /// not configured, it logs an error and returns -1.
        /// </summary>
        private int GetPlatformIndex(RuntimePlatform platform)
        {
            for (int i = 0; i < GameAnalytics.SettingsGA.Platforms.Count; i++)
            {
                if (GameAnalytics.SettingsGA.Platforms[i] == platform)
                {
                    return i;
                }
            }

            Debug.LogError($"{platform} not find by go.gameanalytics");
            return -1;
        }
    }

}
