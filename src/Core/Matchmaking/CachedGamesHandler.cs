/*
 * Keeps the latest game list for each server status, together with the time after which it should
 * be refreshed. That time moves further out as more list requests are made in a short period, up
 * to a cap.
 */
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Matchmaking
{
    public class CachedGamesHandler
    {
        public Dictionary<ServerStatus, CachedGamesInfo> CachedServers { get; private set; } = new Dictionary<ServerStatus, CachedGamesInfo>();
        /// <summary>
        /// Unscaled timestamps of lists that came from requests, oldest first, capped at 60 by
        /// dropping the oldest.
        /// </summary>
        public List<float> RequestsTimes { get; private set; } = new List<float>();

        private const int MaxRequestsTimesCounts = 60;

        private const float TimeForRequestExpanding = 180;
        private const int GameRequestIncreaseValue = 4;
        private const float MaxSearchValue = 35;

        public void AddCachedGamesList(List<GameInfo> serversList, ServerStatus serverStatus, bool isFromRequest)
        {
            if (isFromRequest)
            {
                RequestsTimes.Add(Time.unscaledTime);
                if (RequestsTimes.Count > MaxRequestsTimesCounts)
                {
                    RequestsTimes.RemoveAt(0);
                }
            }

            // Each call replaces any earlier entry for that status. The refresh time is computed
            // after the timestamp above is added, so the current request counts.
            if (!CachedServers.ContainsKey(serverStatus))
            {
                CachedServers.Add(serverStatus, new CachedGamesInfo(CalculateCachedServerNextChangingTime(), serversList));
            }
            else
            {
                CachedServers[serverStatus] = new CachedGamesInfo(CalculateCachedServerNextChangingTime(), serversList);
            }
        }

        private float CalculateCachedServerNextChangingTime()
        {
            int requestsCount = 0;

            float currentTime = Time.unscaledTime;
            foreach (var requestTime in RequestsTimes)
            {
                // Counts only requests from the last 180 seconds.
                if (currentTime < requestTime + TimeForRequestExpanding)
                {
                    requestsCount++;
                }
            }

            // The wait is 4 + 4 × recent count, clamped to 4..35 seconds. Three recent requests
            // give 16 s; nine give 40, which is clamped to 35.
            float secondsToNextRequest = Mathf.Clamp(GameRequestIncreaseValue + requestsCount * GameRequestIncreaseValue, GameRequestIncreaseValue, MaxSearchValue);
            return currentTime + secondsToNextRequest;
        }
    }


    /// <summary>
    /// NextChangindTime is an absolute Time.unscaledTime value, not a duration.
    /// </summary>
    public class CachedGamesInfo
    {
        public CachedGamesInfo(float nextChangingTime, List<GameInfo> info)
        {
            NextChangindTime = nextChangingTime;
            Games = info;
        }

        public float NextChangindTime { get; private set; }
        public List<GameInfo> Games { get; private set; }
    }
}
