// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad network here, so every ad is a blank one that is ready once the SDK is initialised and runs to its end.
using System;

namespace UnityEngine.Advertisements
{
    /// <summary>
    /// The ads SDK. Initialize starts it at once; from then on every placement has a blank ad
    /// ready, and Show plays it to its end and reports Finished to the options' result callback.
    /// </summary>
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId)
        {
            Debug.Log("Unity Ads: initialised (" + gameId + "), blank ads");
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            var result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Unity Ads: " + placementId + " shown, " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }

    /// <summary>
    /// Options of one Show call: the callback that hears how the ad ended.
    /// </summary>
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// How a shown ad ended.
    /// </summary>
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}
