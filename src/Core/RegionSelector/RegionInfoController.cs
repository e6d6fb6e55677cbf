/*
 * Picks the game-server region for the logged-in player in two stages: a first guess from the
 * player's PlayFab location, then a ping check that may replace it. Region data comes from the
 * title-data key regionsInfo, and country and continent codes come from the user's read-only data.
 * Each arrival calls DefineBestRegion, which does nothing until both are present, so they can
 * arrive in either order. Pings run as coroutines, one chain per region, and report through
 * OnPingReceived, whose own handler waits until every region has reported before it decides.
 * isBestRegionSetted closes the process until logout clears it.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using PlayFab;
using PlayFab.Json;
using UnityEngine;

namespace Core.RegionSelector
{
    public class RegionInfoController
    {
        /// <summary>
        /// Title-data key whose JSON value is deserialized into ServersRegionsInfo.
        /// </summary>
        private const string ServersRegionsInfoKey = "regionsInfo";
        
        private string currentRegion;
        public Action<string> OnRegionGetted;

        private ServersRegionsInfo serversRegionsInfo;
        private string playFabCountryCode;
        private string playFabContinentCode;

        /// <summary>
        /// Set once the ping comparison has finished. While it is true, SetRegionByCode and
        /// FindBestRegion return at once, so later location updates leave the region alone.
        /// </summary>
        private bool isBestRegionSetted;

        public Action<string, float?> OnPingReceived; // passes id of region and it's ping


        public RegionInfoController()
        {
            SolleTia.BackEnd.PlayFabLoginCtrl.onLogOut += OnLogOut;
            SolleTia.BackEnd.PlayFabTitleDataCtrl.onTitleDataUpdated += GetServersRegionsInfo;
            SolleTia.BackEnd.PlayFabUserInfoCtrl.onUpdateReadOnlyData += GetPlayFabCountryCode;

            // The controller listens to its own ping event, so every ping result from any region
            // reaches SelectBestRegionByPing.
            OnPingReceived += SelectBestRegionByPing;
        }

        public string CurrentRegion
        {
            get
            {
                return currentRegion;
            }
            // Every assignment raises OnRegionGetted, even when the value is unchanged or empty,
            // as on logout.
            private set
            {
                currentRegion = value;
                OnRegionGetted?.Invoke(currentRegion);
            }
        }

        private void GetServersRegionsInfo()
        {
            // Region info is parsed only once. Later title-data updates are ignored while it is
            // held, including after logout.
            if (serversRegionsInfo != null)
            {
                return;
            }

            if (!SolleTia.BackEnd.PlayFabTitleDataCtrl.TitleData.ContainsKey(ServersRegionsInfoKey))
            {
                Debug.LogError("Title data doesn't have key of servers locations!!!");
                // Without the key, the region falls back to the session default and no ping check
                // runs, because serversRegionsInfo stays null.
                CurrentRegion = Client.PlayFabSessionController.DefaultRegionName;
                return;
            }

            serversRegionsInfo = ServersRegionsInfo.Deserialize(SolleTia.BackEnd.PlayFabTitleDataCtrl.TitleData[ServersRegionsInfoKey]);

            DefineBestRegion();
        }

        private void GetPlayFabCountryCode()
        {
            if (SolleTia.BackEnd.PlayFabUserInfoCtrl.Locations != null && SolleTia.BackEnd.PlayFabUserInfoCtrl.Locations.Count > 0)
            {
                // Only the first location entry is used. An empty country code drops through to
                // the defaults below. An empty continent code on its own falls back to the default
                // continent and keeps the country.
                var code = SolleTia.BackEnd.PlayFabUserInfoCtrl.Locations[0].CountryCode.ToString();
                if (!string.IsNullOrEmpty(code))
                {
                    playFabCountryCode = code;
                    
                    var continentCode = SolleTia.BackEnd.PlayFabUserInfoCtrl.Locations[0].ContinentCode.ToString();
                    if (!string.IsNullOrEmpty(continentCode))
                    {
                        playFabContinentCode = continentCode;
                    }
                    else
                    {
                        playFabContinentCode = Client.PlayFabSessionController.DefaultCountinentCode;
                    }
                    
                    DefineBestRegion();
                    return;
                }
            }
            
            Debug.LogError($"PlayFab doesn't have User locations! Setted default location = {Client.PlayFabSessionController.DefaultCountryCode}");
            playFabCountryCode = Client.PlayFabSessionController.DefaultCountryCode;
            playFabContinentCode = Client.PlayFabSessionController.DefaultCountinentCode;
            DefineBestRegion();
        }

        private void DefineBestRegion()
        {
            SetRegionByCode();
            FindBestRegion();
        }

        /// <summary>
        /// Chooses the first region whose countryCodes contain the player's country. Only if none
        /// does, it takes the first region whose continents contain the continent, and otherwise
        /// defaultRegionId. Array order in regionsInfo breaks ties. Example: a country found in no
        /// list, with its continent listed in the second entry, gives the second entry's id.
        /// </summary>
        private void SetRegionByCode()
        {
            if (isBestRegionSetted)
            {
                return;
            }
            
            // Both inputs are needed. Whichever arrives first returns here, and the call made when
            // the second arrives does the work.
            if (string.IsNullOrEmpty(playFabCountryCode) || serversRegionsInfo == null)
            {
                return;
            }

            foreach (var data in serversRegionsInfo.regionsInfo)
            {
                foreach (var code in data.countryCodes)
                {
                    if (code == playFabCountryCode)
                    {
                        CurrentRegion = data.id;
                        return;
                    }
                }
            }
            
            foreach (var data in serversRegionsInfo.regionsInfo)
            {
                foreach (var code in data.continents)
                {
                    if (code == playFabContinentCode)
                    {
                        CurrentRegion = data.id;
                        return;
                    }
                }
            }

            Debug.LogError($"Can't find region for country with code: {playFabCountryCode}. Set default = {serversRegionsInfo.defaultRegionId}");
            CurrentRegion = serversRegionsInfo.defaultRegionId;
            return;
        }

        /// <summary>
        /// Starts one ping chain per region, each beginning at address index 0. It is skipped when
        /// no region was chosen, because the comparison measures the other regions against
        /// CurrentRegion.
        /// </summary>
        private void FindBestRegion()
        {
            if (isBestRegionSetted)
            {
                return;
            }

            if (string.IsNullOrEmpty(CurrentRegion) || serversRegionsInfo == null)
            {
                return;
            }

            foreach (var data in serversRegionsInfo.regionsInfo)
            {
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(PingServersDataCoroutine(data, 0));
            }
        }

        /// <summary>
        /// Pings one address of a region, then either records the result or moves on to the next
        /// address in a new coroutine, so each chain ends in a single OnPingReceived call.
        /// Ping.Send is synchronous, so it waits for a reply or its timeout.
        /// </summary>
        private IEnumerator PingServersDataCoroutine(RegionPingData data, int index)
        {
            yield return new WaitForSecondsRealtime(0.01f);
            System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();

            try
            {
                var pingReply = pingSender.Send(data.adresses[index]);
                // Other non-success statuses fall through to the else branch and count as a reply
                // without a round-trip time.
                if (pingReply == null || pingReply.Status == IPStatus.TimedOut)
                {
                    data.IpStatus = IPStatus.TimedOut;
                    data.RoundTripTime = null;

                    if (index + 1 < data.adresses.Length)
                    {
                        SharedSingletons.CoroutinesController.StartSimpleCoroutine(PingServersDataCoroutine(data, index + 1));
                    }
                    else
                    {
                        OnPingReceived?.Invoke(data.id, data.RoundTripTime);
                    }
                }
                else
                {
                    data.IpStatus = pingReply.Status;
                    // Only Success yields a round-trip time. Other statuses store null, so that
                    // region can never win the comparison.
                    data.RoundTripTime = pingReply.Status == IPStatus.Success ? pingReply.RoundtripTime : (float?)null;
                    OnPingReceived?.Invoke(data.id, data.RoundTripTime);
                }
            }
            catch
            {
                // An exception moves on to the next address. After the last address, the region is
                // marked BadRoute and reports whatever RoundTripTime holds. An empty adresses
                // array throws at index 0 and lands directly here.
                if (index + 1 < data.adresses.Length)
                {
                    SharedSingletons.CoroutinesController.StartSimpleCoroutine(PingServersDataCoroutine(data, index + 1));
                }
                else
                {
                    data.IpStatus = IPStatus.BadRoute;
                    OnPingReceived?.Invoke(data.id, data.RoundTripTime);
                }
            }
        }

        /// <summary>
        /// Runs on every ping report but acts only once all regions have ping info. It finds the
        /// other region with the lowest time, where the first one found wins a tie. It switches to
        /// that region only when the current one has no time or is slower by more than
        /// maxPingDifference. Example: current 120, best 80, difference 30 gives 120 &gt; 110, so
        /// it switches; a current of 100 stays.
        /// </summary>
        private void SelectBestRegionByPing(string id, float? value)
        {
            if (serversRegionsInfo == null)
            {
                return;
            }

            if (!serversRegionsInfo.IsAllPingInfoGetted())
            {
                return;
            }

            float? bestValue = null;
            float? currentValue = null;
            var bestId = CurrentRegion;
            foreach (var data in serversRegionsInfo.regionsInfo)
            {
                if (data.id == CurrentRegion)
                {
                    currentValue = data.RoundTripTime;
                }
                else
                {
                    // Regions without a time are skipped. If no other region answered, bestId
                    // stays on CurrentRegion and nothing changes.
                    if (data.RoundTripTime.HasValue)
                    {
                        if (bestValue.HasValue && data.RoundTripTime >= bestValue)
                        {
                            continue;
                        }
                        
                        bestValue = data.RoundTripTime;
                        bestId = data.id;
                    }
                }
            }

            
            
            if (bestId != CurrentRegion)
            {
                if (!currentValue.HasValue || currentValue > bestValue + serversRegionsInfo.maxPingDifference)
                {
                    CurrentRegion = bestId;
                }
            }

            // Set even when the region is kept, which stops further searches until logout.
            isBestRegionSetted = true;

            Debug.LogMatchMaking($"Best region is finded! It's {CurrentRegion}");    
        }

        /// <summary>
        /// Clears the choice and the country code, so the next login's location data starts a new
        /// search. Region info and recorded pings are kept.
        /// </summary>
        private void OnLogOut()
        {
            isBestRegionSetted = false;
            playFabCountryCode = string.Empty;
            CurrentRegion = string.Empty;
        }
    }

    /// <summary>
    /// One region entry from the title-data JSON plus its ping result. Setting IpStatus or
    /// RoundTripTime marks IsPingInfoGetted, which has a private setter and is only ever set to
    /// true here.
    /// </summary>
    [Serializable]
    public class RegionPingData
    {
        public string id;
        public string[] adresses;
        public string[] continents;
        public string[] countryCodes;
        
        private float? roundTripTime;
        /// <summary>
        /// A public field, so assigning it directly does not mark IsPingInfoGetted; only the
        /// IpStatus property does.
        /// </summary>
        public IPStatus ipStatus = IPStatus.NoResources;

        public IPStatus IpStatus
        {
            get => ipStatus;
            set
            {
                ipStatus = value;
                IsPingInfoGetted = true;
            }
        }

        public float? RoundTripTime
        {
            get => roundTripTime;
            set
            {
                roundTripTime = value;
                IsPingInfoGetted = true;
            }
        }

        public bool IsPingInfoGetted { get; private set; }
    }

    /// <summary>
    /// Root of the regionsInfo JSON. maxPingDifference is compared against PingReply round-trip
    /// times, which are in milliseconds.
    /// </summary>
    [Serializable]
    public class ServersRegionsInfo
    {
        public string defaultRegionId;
        public float maxPingDifference;
        public RegionPingData[] regionsInfo;

        public static ServersRegionsInfo Deserialize(string playFabData)
        {
            return PlayFabSimpleJson.DeserializeObject<ServersRegionsInfo>(playFabData);
        }

        /// <summary>
        /// Returns false when regionsInfo is null and true for an empty array.
        /// </summary>
        public bool IsAllPingInfoGetted()
        {
            if (regionsInfo == null)
            {
                return false;
            }

            foreach (var data in regionsInfo)
            {
                if (!data.IsPingInfoGetted)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
