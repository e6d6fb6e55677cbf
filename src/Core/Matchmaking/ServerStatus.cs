namespace Core.Matchmaking
{
    /// <summary>
    /// Server lifecycle: empty, then matched with players, then started. Archive asks the filters
    /// for every server, whatever its rank.
    /// </summary>
    public enum ServerStatus
    {
        Empty = 0,
        Matchmaked = 1,
        Started = 2,
        Archive = 3
    }
}
