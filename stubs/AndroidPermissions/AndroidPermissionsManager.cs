// Stand-in for the Android runtime-permissions plugin (AndroidPermissionsManager, AndroidPermissionCallback): the device grants what is asked.
using System;
using System.Collections.Generic;

/// <summary>
/// The device's permission state: nothing is granted until it is asked for; a request is granted.
/// </summary>
public static class AndroidPermissionsManager
{
    private static readonly HashSet<string> Granted = new HashSet<string>();

    public static bool IsPermissionGranted(string permissionName)
    {
        return Granted.Contains(permissionName);
    }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (var permissionName in permissionNames)
        {
            Granted.Add(permissionName);
            callback.OnPermissionGranted(permissionName);
        }
    }
}

/// <summary>
/// Answers one permission request; this device never denies, so the denial callback is kept unused.
/// </summary>
public class AndroidPermissionCallback
{
    private readonly Action<string> onGranted;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
    {
        this.onGranted = onGranted;
    }

    public void OnPermissionGranted(string permissionName)
    {
        onGranted?.Invoke(permissionName);
    }
}
