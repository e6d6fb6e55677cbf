/*
 * Holds a serializable event entry whose IsSucceed always returns true, whatever its
 * GlobalEventType.
 */
namespace ClientSideTutorials.Scripts.Tutorial
{
    using System;

    [Serializable]
    public class TutorialGlobalEvent
    {
        public TutorialEventsEnum GlobalEventType;

        public bool IsSucceed()
        {
            return true;
        }
    }
}
