/*
 * Gives the team size cap for a match type: 4 for Captured and 3 for every other value, including
 * unlisted ones.
 */
namespace Core.Matchmaking
{
    public static class MatchTypeExtensions
    {
        public static int MaxUsersCountInTeam(this MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.Captured:
                    return 4;
                case MatchType.DeathMatch:
                    return 3;
                case MatchType.WaterDefence:
                    return 3;
                default:
                    return 3;
            }
        }
    }
}
