/*
 * Configures and activates Google Play Games at most once until Break is called. A static flag
 * shared by both methods makes repeat Activate calls return true immediately, and Break signs out
 * and clears the flag only when it is set, so a later Activate runs the setup again.
 */
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;

public class AndroidSupport : MonoBehaviour
{
    private static bool active = false;

    public AndroidSupport()
    {
    }

    public static bool Activate()
    {
        if (active)
        {
            return true;
        }

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .AddOauthScope("profile")
            .RequestServerAuthCode(false)
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        active = true;

        return true;
    }

    public static void Break()
    {
        if (active)
        {
            PlayGamesPlatform.Instance.SignOut();
            active = false;
        }
    }
}
