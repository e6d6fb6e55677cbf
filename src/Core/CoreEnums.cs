/*
 * Game state and team enums; the default Team value 0 is NotSetted, and Neutral and Observer sit
 * at 30 and 31.
 */
using System;

namespace Core
{
    public enum CurrentGameState
    {
        InGame = 0,
        NotInGame = 1,
    }

    [Serializable]
    public enum Team
    {
        NotSetted = 0,
        Team0 = 1,
        Team1 = 2,
        Neutral = 30,
        Observer = 31,
    }
}
