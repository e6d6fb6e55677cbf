/*
 * Serializable record of when an item's unlock started, plus separate runtime state holding the
 * remaining unlock time and the coroutine that counts it down.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public class PlayerUnlockItem
    {
        public string itemId;
        public DateTime unlockStartDate;
        
        public override string ToString()
        {
            return $"[{itemId}, {unlockStartDate}";
        }
    }

    public class PlayerUnlockItemState
    {
        public int unlockRemainingTime;
        public Coroutine unlockTimerCoroutine;
    }
}
