// Stand-in for Google Play Games' Android bindings (Com.Google.Android.Gms.*): the types that the project's own Gms interfaces name.
namespace Com.Google.Android.Gms.Common.Api
{
    /// <summary>
    /// Status of a Google API call.
    /// </summary>
    public class Status
    {
        public Status(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; private set; }
    }

    /// <summary>
    /// Client of the Google APIs.
    /// </summary>
    public class GoogleApiClient
    {
    }

    /// <summary>
    /// A result that arrives later.
    /// </summary>
    public class PendingResult<R>
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    /// <summary>
    /// The Java result object of a player-stats load.
    /// </summary>
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
