/*
 * Server states. Same-named states carry different numbers than in ClientStatusType; for example,
 * StateGameStarted is 50 here and 40 there.
 */
namespace Shared.UnityHelpers
{
    public enum ServerStatusType
    {
        StateUndefined = 0,
        StateEmpty = 10,
        StateMatchmaking = 20,
        StateGameStartLoading = 30,
        StateGameStarted = 50,
        StateGameFinished = 60,
        StateGamePaused = 150,
    }
}
