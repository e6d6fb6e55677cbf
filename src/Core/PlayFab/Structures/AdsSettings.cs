/*
 * Serializable ad settings: view limits, hard and soft currency amounts, four boost durations, one
 * daily reward boost percent and an array of quest reward boost percents.
 */
using System;

namespace Core.PlayFab.Structures
{
    [Serializable]
    public class AdsSettings
    {
        public int ViewsMaxCount;
        public int ViewsForBattle;
        public int HardCurrencyAmount;
        public int SoftCurrencyAmount;
        public int ChestBoostMinutes;
        public int UpgradeBoostMinutes;
        public int PremiumBoostMinutes;
        public int WorkshopBoostMinutes;
        public float[] QuestRewardBoostPercent;
        public float DailyRewardBoostPercent;
    }
}
