/*
 * Phases of the minigame loop that MiniGameController's Update switches on.
 */
namespace MiniGame
{
    public enum MiniGameState
    {
        PlatformMoved,
        HoleMoved,
        GameOver,
    }
}
