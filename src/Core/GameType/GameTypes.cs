/*
 * Game type selector covering local, matchmade, mobile and custom dedicated games.
 */
namespace Core.GameType
{
    public enum GameTypes
    {
        LocalGame,
        MatchMakedGame,
        Mobile,
        Custom_Dedicated,
    }
}
