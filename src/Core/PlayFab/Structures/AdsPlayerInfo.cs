/*
 * Serializable record of a player's remaining ad attempts and an optional last refresh timestamp.
 */
using System;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class AdsPlayerInfo
    {
        public int AttemptsLeft;
        public long? LastRefreshDate;
    }
}
