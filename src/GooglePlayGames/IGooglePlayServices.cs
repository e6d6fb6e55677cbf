/*
 * Internal hooks for the Play Games client. A progress-report delegate takes an id, an amount and
 * a bool callback. A platform layer builds configurations and token clients, reads player stats
 * and sets popup gravity through native pointers.
 */
namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);

    internal interface IClientImpl
    {
        Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(BasicApi.PlayGamesClientConfiguration
            clientConfig);

        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<BasicApi.CommonStatusCodes, BasicApi.PlayerStats> 
            callback);
        void SetGravityForPopups(System.IntPtr apiClient, BasicApi.Gravity gravity);
    }
}
