// Stand-in for Google Play Games (GooglePlayGames.BasicApi and below): the configuration, status and stats types the project names.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Settings for PlayGamesPlatform, made by its Builder.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        private PlayGamesClientConfiguration(Builder builder)
        {
            Scopes = builder.Scopes.ToArray();
            IsRequestingAuthCode = builder.RequestAuthCode;
            IsForcingRefresh = builder.ForceRefresh;
        }

        public string[] Scopes { get; private set; }
        public bool IsRequestingAuthCode { get; private set; }
        public bool IsForcingRefresh { get; private set; }

        public class Builder
        {
            internal readonly List<string> Scopes = new List<string>();
            internal bool RequestAuthCode;
            internal bool ForceRefresh;

            public Builder AddOauthScope(string scope)
            {
                Scopes.Add(scope);
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                RequestAuthCode = true;
                ForceRefresh = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }

    public enum CommonStatusCodes
    {
        SuccessCached = -1,
        Success = 0,
        ServiceMissing = 1,
        ServiceVersionUpdateRequired = 2,
        ServiceDisabled = 3,
        SignInRequired = 4,
        InvalidAccount = 5,
        ResolutionRequired = 6,
        NetworkError = 7,
        InternalError = 8,
        ServiceInvalid = 9,
        DeveloperError = 10,
        LicenseCheckFailed = 11,
        Error = 13,
        Interrupted = 14,
        Timeout = 15,
        Canceled = 16,
        ApiNotConnected = 17,
        AuthApiInvalidCredentials = 3000,
        AuthApiAccessForbidden = 3001,
        AuthApiClientError = 3002,
        AuthApiServerError = 3003,
        AuthTokenError = 3004,
        AuthUrlResolution = 3005
    }

    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5
    }

    /// <summary>
    /// Play statistics of the signed-in player.
    /// </summary>
    public class PlayerStats
    {
        public bool Valid;
        public int NumberOfPurchases;
        public float AvgSessonLength;
        public int DaysSinceLastPlayed;
        public int NumberOfSessions;
        public float SessPercentile;
        public float SpendPercentile;
        public float SpendProbability;
        public float ChurnProbability;
        public float HighSpenderProbability;
        public float TotalSpendNext28Days;
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// A Play Games event and its count.
    /// </summary>
    public interface IEvent
    {
        string Id { get; }
        string Name { get; }
        string Description { get; }
        string ImageUrl { get; }
        ulong CurrentCount { get; }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// An invitation to a multiplayer match.
    /// </summary>
    public class Invitation
    {
        public Invitation(string invitationId, int variant)
        {
            InvitationId = invitationId;
            Variant = variant;
        }

        public string InvitationId { get; private set; }
        public int Variant { get; private set; }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    /// <summary>
    /// Native platform settings made from a PlayGamesClientConfiguration.
    /// </summary>
    public class PlatformConfiguration
    {
    }
}
