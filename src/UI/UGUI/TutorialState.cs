/*
 * Serializable tutorial outcome: not passed, passed or skipped.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum TutorialState
    {
        TutorialNotPassed = 0,
        TutorialPassed = 1,
        TutorialSkipped = 2,
    }
}
