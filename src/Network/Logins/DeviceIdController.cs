/*
 * Stores the current device id and an account name in PlayerPrefs, saving after each change, and
 * creates new ids through DeviceHelper.
 */
using UnityEngine;
namespace Network.Logins
{
    public static class DeviceIdController
    {
        public static void SetCurrentDeviceId(string newId)
        {
            PlayerPrefs.SetString("deviceId", newId);
            PlayerPrefs.Save();
            Core.Debug.LogPlayFab(string.Format("SetCurrentDeviceId: {0}", newId));
        }

        public static void SetAccountName(string accauntName)
        {
            PlayerPrefs.SetString("devIdName", accauntName);
            PlayerPrefs.Save();
        }

        public static void ClearCurrentDeviceId()
        {
            PlayerPrefs.DeleteKey("deviceId");
            PlayerPrefs.DeleteKey("devIdName");
            PlayerPrefs.Save();
            Core.Debug.LogPlayFab("ClearCurrentDeviceId!");
        }

        public static string GenerateNewDeviceId()
        {
            return DeviceHelper.GenerateGuidSmart();
        }

        public static bool HasCurrentDeviceId()
        {
            // An empty stored value counts as missing, so both getters treat it the same as having
            // no id.
            return PlayerPrefs.HasKey("deviceId") && !string.IsNullOrEmpty(PlayerPrefs.GetString("deviceId"));
        }

        public static string GetCurrentDeviceId()
        {
            if (HasCurrentDeviceId())
            {
                return PlayerPrefs.GetString("deviceId");
            }

            Core.Debug.LogErrorPlayFab("GetCurrentDeviceId when he dont exist!");
            // Callers get null rather than an empty string when no id exists, after an error is
            // logged.
            return null;
        }

        public static string GetCurrenAccountName()
        {
            if (HasCurrentDeviceId())
            {
                // The account name is returned only while a device id exists. Otherwise the result
                // is empty, even if a name is still stored.
                return PlayerPrefs.GetString("devIdName", string.Empty);
            }

            return string.Empty;
        }
    }

}
