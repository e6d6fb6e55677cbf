/*
 * Match modes. Any sits apart at 100, outside the consecutive values of the real modes.
 */
namespace Core.Matchmaking
{
    public enum MatchType
    {
        WaterDefence = 0,
        DeathMatch = 1,  
        Captured = 2,
        Any = 100
    }
}
