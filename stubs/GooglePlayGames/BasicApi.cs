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
        Success = 0,
        Error = 13,
    }

    public enum ResponseStatus
    {
        Success = 1,
    }

    /// <summary>
    /// Play statistics of the signed-in player.
    /// </summary>
    public class PlayerStats
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// A Play Games event and its count.
    /// </summary>
    public interface IEvent
    {
        string Name { get; }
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
