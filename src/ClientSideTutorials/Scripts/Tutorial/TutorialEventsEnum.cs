/*
 * Tutorial states with explicit values 0 and 10.
 */
using JetBrains.Annotations;

namespace ClientSideTutorials.Scripts.Tutorial
{
    public enum TutorialEventsEnum
    {
        DefaultState = 0,
        SecondState = 10,
    }
}
