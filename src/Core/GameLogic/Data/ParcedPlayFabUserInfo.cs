
/*
 * Declares a class with no members in the game-logic data namespace.
 */
namespace Core.GameLogic.Data
{
    public class ParcedPlayFabUserInfo
    {
    }
}
