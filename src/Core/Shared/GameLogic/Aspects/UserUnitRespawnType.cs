/*
 * Kinds of respawn dependency. Player, at zero, is the only member.
 */
namespace Core.Shared.GameLogic.Aspects
{
    public enum UserUnitRespawnType
    {
        Player = 0
    }
}
