// Stand-in for the PlayFab client SDK (PlayFab.PlayFabSettings): the title the client speaks for.
namespace PlayFab
{
    /// <summary>
    /// Title settings; TitleId is sent with the login requests.
    /// </summary>
    public static class PlayFabSettings
    {
        public static string TitleId;
    }
}
