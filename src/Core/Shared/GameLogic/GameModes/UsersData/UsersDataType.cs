namespace Core.Shared.GameLogic.GameModes.UsersData
{
    /// <summary>
    /// Parts of the users' data the server sends; each is one bit (1 << value) of the sync mask.
    /// </summary>
    public enum UsersDataType
    {
        AllData = 0,
        Moneys = 1,
        QuitPlayers = 2,
        PlayersKills = 3,
        Ratings = 4,
    }
}
