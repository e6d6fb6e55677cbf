// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics, Setup.Settings, Wrapper.GA_Wrapper): every event is logged to the console.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Entry point for events; each one goes through GA_Wrapper to the console.
    /// </summary>
    public class GameAnalytics
    {
        private static Setup.Settings settings;

        /// <summary>
        /// The SDK settings: keys and build per platform, with Android and iPhone set up.
        /// </summary>
        public static Setup.Settings SettingsGA
        {
            // In this stub the settings are made fresh in memory on first use; the real SDK loads
            // its Settings asset from Resources, so keys and builds set in the editor do not
            // appear here.
            get { return settings ?? (settings = new Setup.Settings()); }
        }

        public static void NewDesignEvent(string eventName)
        {
            Wrapper.GA_Wrapper.AddDesignEvent(eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Wrapper.GA_Wrapper.AddDesignEvent(eventName, eventValue);
        }

        public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02)
        {
            Wrapper.GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, null);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Wrapper.GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType);
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
    /// <summary>
    /// Keys and build version for each platform, by index in Platforms.
    /// </summary>
    public class Settings
    {
        public List<RuntimePlatform> Platforms = new List<RuntimePlatform> { RuntimePlatform.Android, RuntimePlatform.IPhonePlayer };
        public List<string> Build = new List<string> { "0.1", "0.1" };
        private readonly List<string> gameKey = new List<string> { string.Empty, string.Empty };
        private readonly List<string> secretKey = new List<string> { string.Empty, string.Empty };

        public void UpdateGameKey(int index, string value)
        {
            gameKey[index] = value;
        }

        public void UpdateSecretKey(int index, string value)
        {
            secretKey[index] = value;
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    /// <summary>
    /// Hands events to the GameAnalytics service; here each event is written to the console.
    /// The enum arguments are the project's GAProgressionStatus, GAErrorSeverity and
    /// GAResourceFlowType.
    /// </summary>
    public static class GA_Wrapper
    {
        public static void AddDesignEvent(string eventName)
        {
            Log("design " + eventName);
        }

        public static void AddDesignEvent(string eventName, float eventValue)
        {
            Log("design " + eventName + " = " + eventValue);
        }

        public static void AddProgressionEvent(Enum progressionStatus, string progression01, string progression02, string progression03)
        {
            Log("progression " + progressionStatus + " " + JoinParts(progression01, progression02, progression03));
        }

        public static void AddProgressionEventWithScore(Enum progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            Log("progression " + progressionStatus + " " + JoinParts(progression01, progression02, progression03) + " score " + score);
        }

        public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Log("business " + amount + " " + currency + " " + JoinParts(itemType, itemId) + " cart " + cartType);
        }

        public static void AddBusinessEventWithReceipt(string currency, int amount, string itemType, string itemId, string cartType,
            string receipt, string store, string signature)
        {
            // In this stub, receipt and signature are dropped; the real wrapper passes them on
            // with the business event.
            Log("business " + amount + " " + currency + " " + JoinParts(itemType, itemId) + " cart " + cartType + " store " + store);
        }

        public static void AddResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
        {
            Log("resource " + flowType + " " + amount + " " + currency + " " + JoinParts(itemType, itemId));
        }

        public static void AddErrorEvent(Enum severity, string message)
        {
            Log("error " + severity + " " + message);
        }

        private static string JoinParts(params string[] parts)
        {
            return string.Join(":", Array.FindAll(parts, p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// In this stub, events go only to the Unity console; the real wrapper hands them to the
        /// native GameAnalytics SDK, which sends them to the service.
        /// </summary>
        private static void Log(string text)
        {
            Debug.Log("GameAnalytics: " + text);
        }
    }
}
