/*
 * Extension predicates that each test a ShowAdsAvailability value for exactly one state, so
 * callers write a method call instead of an equality comparison.
 */
using UnityEngine;
using Core.PlayFab.Structures;
using Core.PlayFab;
using PlayFab;

namespace UI.UGUI
{
    public static class AdsExtensions
    {
        public static bool Available(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.Available;
        public static bool NotAvailable(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.NotAvailable;
        public static bool NeedMoreAttempts(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.NeedMoreAttempts;
        /// <summary>
        /// True while AdsCtrl has a rewarded ad showing or its reward request still pending.
        /// </summary>
        public static bool Waiting(this ShowAdsAvailability adsAvailability) => adsAvailability == ShowAdsAvailability.Waiting;
    }
}
