/*
 * Client states, mostly spaced by ten. StatePlayerLoaded = 39 sits just below StateGameStarted =
 * 40, and StateGamePaused = 150 stands apart.
 */
namespace Shared.UnityHelpers
{
    public enum ClientStatusType
    {
        StateUndefined = 0,
        StateMatchmaking = 10,
        StateAllPlayersLoaded = 20,
        StateGameStartLoading = 30,
        StatePlayerLoaded = 39,
        StateGameStarted = 40,
        StateGameFinished = 50,
        StateGamePaused = 150,
    }
}
