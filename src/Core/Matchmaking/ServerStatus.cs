/*
 * Server states, numbered consecutively from Empty through Archive.
 */
namespace Core.Matchmaking
{
    public enum ServerStatus
    {
        Empty = 0,
        Matchmaked = 1,
        Started = 2,
        Archive = 3
    }
}
