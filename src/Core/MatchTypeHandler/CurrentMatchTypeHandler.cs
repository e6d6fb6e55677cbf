/*
 * Holds the globally selected match type, which starts as Any. While UpdateLockedState(true) is in
 * effect, SetMatchType calls are ignored.
 */
using Core.Matchmaking;

namespace Core.MatchTypeHandler
{
    public static class CurrentMatchTypeHandler
    {
        public static MatchType CurrentMatchType { get; private set; } = MatchType.Any;
        public static bool IsChangingLocked { get; private set; }

        public static void SetMatchType(MatchType newMatchType)
        {
            // A locked state drops the request silently rather than queuing it.
            if (IsChangingLocked) return;

            CurrentMatchType = newMatchType;
        }

        public static void UpdateLockedState(bool state)
        {
            IsChangingLocked = state;
        }
    }
}
