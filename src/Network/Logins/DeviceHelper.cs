/*
 * Produces device identifiers and reads device memory. On Android it uses a Java plugin that is
 * created lazily and cached in static fields. GenerateGuidSmart tries a .NET GUID first, then the
 * plugin's stored device id. As a last resort it builds a string from the PlayFab id, or a fixed
 * prefix, plus two random numbers.
 */
using UnityEngine;
using System;

namespace Network.Logins
{
    public static class DeviceHelper
    {
        #region Singleton
        static AndroidJavaObject deviceChecker = null;
        static AndroidJavaObject activityContext;
        #endregion

        #region Private
        #endregion

        #region Public

        public static string GenerateGuidSmart()
        {
            string guid = string.Empty;
            try
            {
                guid = System.Guid.NewGuid().ToString();
            }
            catch (System.Exception e)
            {
                Core.Debug.LogError(e);
            }

            if (string.IsNullOrEmpty(guid))
            {
                guid = GetDeviceUniqueIdentifier();
            }

            //Useless block
            if (string.IsNullOrEmpty(guid))
            {
                Core.Debug.LogErrorPlayFab("We has troubles when generate GUID!!!");

                // Example: an id of ABC with randoms 0.25 and 0.5 gives ABC0.250.5, which becomes
                // ABC0-250-5 once dots turn into dashes.
                guid = string.Format("{0}{1}{2}", SolleTia.BackEnd.PlayFabCtrl.PlayFabId ?? "RPF-", UnityEngine.Random.value.ToString("R"), UnityEngine.Random.value.ToString("R"));
                guid = guid.Replace('.', '-');
            }

            Core.Debug.LogPlayFab(string.Format("GenerateNewDeviceId: {0}", guid));

            return guid;
        }

        #endregion

        #region System

        private static void InitializeAndroidPlugin()
        {
            // Runs its setup only while no plugin object is cached. The current Android activity
            // is passed to the plugin through setContext before any query.
            if (deviceChecker == null)
            {
                var unityPlayerActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                activityContext = unityPlayerActivity.GetStatic<AndroidJavaObject>("currentActivity");
                var deviceParametersJavaClass = new AndroidJavaClass("su.flex.deviceparametersunityplugin.DeviceParametersPlugin");
                if (deviceParametersJavaClass != null)
                {
                    deviceChecker = deviceParametersJavaClass.CallStatic<AndroidJavaObject>("instance");
                    deviceChecker.Call("setContext", activityContext);
                }
            }
        }

        public static Int64 GetDeviceMemory()
        {
            InitializeAndroidPlugin();
            if (deviceChecker != null)
            {
                deviceChecker.Call("CheckDeviceParameters");
                // Integer division by 1048576 (2^20) truncates, so 3221225472 becomes 3072. The
                // method returns 0 when no plugin object exists.
                return deviceChecker.Get<Int64>("totalMemory") / 1048576;
            }
            return 0;
        }

        public static string GetDeviceUniqueIdentifier()
        {
            InitializeAndroidPlugin();
            if (deviceChecker != null)
            {
                // This call fills the plugin's deviceId field, which is read straight after. An
                // empty string is returned when no plugin object exists.
                deviceChecker.Call("GetPrefsDeviceUniqueId");
                return deviceChecker.Get<string>("deviceId");
            }

            return string.Empty;
        }
        #endregion
    }
}
