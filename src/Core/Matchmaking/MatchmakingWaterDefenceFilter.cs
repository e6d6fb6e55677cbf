/*
 * Subclass of MatchmakingGamesFilter that adds no members and inherits all of its filtering.
 */
#pragma warning disable

namespace Core.Matchmaking
{
    public class MatchmakingWaterDefenceFilter : MatchmakingGamesFilter
    {
    }
}
