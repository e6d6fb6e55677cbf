/*
 * Prices skips with piecewise-linear tables read from PlayFab title data. On first use the JSON
 * under a fixed key is deserialized and cached in a static field. Each lookup scans its intervals
 * in order and uses the first one whose inclusive range contains the input. When none matches, it
 * logs an error and applies the last interval.
 */
using System.Linq;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;

namespace Core.ClientMigration.Math
{
    class PlayFabSkipEntitiesData
    {
        public PlayFabTimeCostsInfo[] skipTimesCosts;
        public PlayFabSoftToHardEntitesData[] softToHardCosts;
    }

    class PlayFabSoftToHardEntitesData
    {
        public int minSoft;
        public int maxSoft;
        public int minHard;
        public int maxHard;
        public float denominator;

        public int CalculateHardPrice(int elapsedSoft)
        {
            // Same rounding-up rule as CalculatePrice, applied to a soft amount to give a hard
            // price.
            return Mathf.CeilToInt((elapsedSoft - minSoft)/denominator) + minHard;
        }
    }

    class PlayFabTimeCostsInfo
    {
        public int minTime;
        public int maxTime;
        public int minCost;
        public int maxCost;
        public float denominator;

        /// <summary>
        /// Rounds up: with minTime 60, denominator 30 and minCost 2, a time of 100 gives
        /// ceil(40/30) = 2, plus 2, so 4.
        /// </summary>
        public int CalculatePrice(int time)
        {
            return Mathf.CeilToInt((time - minTime)/denominator) + minCost;
        }
    }

    public static class SkipsEntitiesMathHelper
    {
        private const string SkipEntitiesDataKey = "skipEntitiesData";

        private static PlayFabSkipEntitiesData skipEntitiesData;
        /// <summary>
        /// Nothing resets this cache, so title data that changes after the first access is not seen
        /// here.
        /// </summary>
        private static PlayFabSkipEntitiesData SkipEntitiesData => skipEntitiesData ??
                                                                     (skipEntitiesData =
                                                                     PlayFabSimpleJson.DeserializeObject<PlayFabSkipEntitiesData>(PlayFabTitleDataCtrl.TitleData[SkipEntitiesDataKey]));

        public static int CalculateCost(int time)
        {
            foreach (var interval in SkipEntitiesData.skipTimesCosts)
            {
                if (interval.minTime <= time && interval.maxTime >= time)
                {
                    return interval.CalculatePrice(time);
                }
            }

            Debug.LogError($"Can't find interval for time = {time}, use last");

            // The fallback uses the last interval's formula even outside its range, so a time
            // above its maxTime keeps growing past maxCost.
            return SkipEntitiesData.skipTimesCosts.Last().CalculatePrice(time);
        }

        public static int CalculateHardPriceOfSoft(int necessarySoft)
        {
            foreach (var interval in SkipEntitiesData.softToHardCosts)
            {
                if (interval.minSoft <= necessarySoft && interval.maxSoft >= necessarySoft)
                {
                    return interval.CalculateHardPrice(necessarySoft);
                }
            }

            Debug.LogError($"Can't find interval for soft = {necessarySoft}, use last");

            return SkipEntitiesData.softToHardCosts.Last().CalculateHardPrice(necessarySoft);
        }
    }
}
