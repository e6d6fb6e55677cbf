/*
 * Subclass of MatchmakingGamesFilter that adds nothing to its base.
 */
namespace Core.Matchmaking
{
    public class MatchmakingCapturePointsFilter : MatchmakingGamesFilter
    {

    }
}
