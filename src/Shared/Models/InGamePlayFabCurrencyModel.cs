/*
 * Tracks a player's money during a match and lets it be reduced without going below zero.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.Models
{
    public class InGamePlayFabCurrencyModel
    {
        public InGamePlayFabCurrencyModel(int moneyCount, string playfabId)
        {
            MoneyCount = moneyCount;
            PlayfabId = playfabId;
        }

        public int MoneyCount { get; private set; }

        string PlayfabId { get; set; }

        public void SubstractMoney(int count) {
            // A request larger than the balance is cut down to the balance, so subtracting 30 from
            // 20 leaves 0.
            if(MoneyCount < count) {
                count = MoneyCount;
            }
            MoneyCount -= count;
        }
    }
}
