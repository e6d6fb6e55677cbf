/*
 * Per-season player statistics keyed by seasonIndex: maximum rank, ranked games and win streak.
 */
namespace Core.PlayFab.Structures
{
    public class SeasonUserStats
    {
        public int seasonIndex;

        public int maxRank;
        public int rankedGamesCount;
        public int winStreak;
    }
}
