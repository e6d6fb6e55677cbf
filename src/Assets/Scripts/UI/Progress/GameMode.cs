/*
 * Serializable list of game modes with explicit values 0 to 2.
 */
using System;

namespace Assets.Scripts.UI.Progress
{
    [Serializable]
    public enum GameMode
    {
        WaterDefence = 0,
        DeathMatch = 1,
        DeathMatchPrologue = 2,
    }
}
