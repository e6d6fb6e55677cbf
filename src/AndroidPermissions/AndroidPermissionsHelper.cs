/*
 * Turns Android runtime permission checks into one yes/no answer given through a callback. On any
 * platform other than Android, checks report granted and requests call back with true at once. On
 * Android the work goes to AndroidPermissionsManager. CheckAndRequestPermissions skips the request
 * when the permission is already held.
 */
using UnityEngine;

namespace AndroidPermissions
{
    public static class AndroidPermissionsHelper
    {
        public const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

        public static bool CheckPermissions(string permissionName)
        {
            if (Application.platform != RuntimePlatform.Android)
                return true;

            return AndroidPermissionsManager.IsPermissionGranted(permissionName);
        }

        public static void CheckAndRequestPermissions(string permissionName, System.Action<bool> callBack)
        {
            if(CheckPermissions(permissionName))
            {
                callBack?.Invoke(true);
                return;
            }

            RequestPermissions(permissionName, callBack);
        }

        public static void RequestPermissions(string permissionName, System.Action<bool> callBack)
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                callBack?.Invoke(true);
                return;
            }

            // The granted case maps to true and the denied case to false. callBack may be null, in
            // which case nothing is reported.
            AndroidPermissionsManager.RequestPermission(new string[] { permissionName },
                                                        new AndroidPermissionCallback(grantedPermission => { callBack?.Invoke(true); },
                                                                                      deniedPermission => { callBack?.Invoke(false); }));
        }
    }
}
