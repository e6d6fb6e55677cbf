/*
 * Sends gameplay, account, login, ads, purchase and performance milestones to analytics through
 * static calls. Most are GameAnalytics design events whose names are colon-separated paths built
 * from enum values and arguments, and several account and login steps also go out as Metrica
 * installation events. State lives only in static fields: a per-event throttle table, a
 * first-launch flag persisted in PlayerPrefs, and a match counter that OnLobby zeroes and
 * OnFinishGame reports before zeroing. Enum members appear in event names through their ToString
 * text, so renaming one changes the reported event.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Shared.GameLogic.Aspects.Visual;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = Core.Debug;
using Metrica = Core.Metrica.Metrica;

public class StatisticCtrl : MonoBehaviour
{
 /// <summary>
 /// Maps the hash of an event name to the unscaled time before which NewLimitedDesignEvent drops
 /// repeats of it; entries are overwritten, never removed.
 /// </summary>
 private static Dictionary<int, float> lastEventTime = new Dictionary<int, float>();

 public enum LoginProgress
 {
    Authenticated,
    VersionControll,
    ChangeName,
    LoadBasic,
    PhotonConnected
 }
 public enum AddPlatform
 {
    Unity
 }
 public enum AddType
 {
    RevardedVideo
 }
 public enum AccountAuthenticationType
 {
    Standart,
    GooglPlay,
    GameCenter,
    VKontakte,
    DeviceId
 }
 private const string PREFS_CODE_FIRST_LAUNCH = "STAT-FL";
 private static int _inGameConnectionFailCounter = 0;
 public static void CraftedGun(Shared.Models.InGameGunModel gun)
 {
    Debug.LogError("REMOVED CODE");
 }
 /// <summary>
 /// Reports only level increases, and only while oldLevel is at most the level table's count. Going
 /// from 6 to 7 sends Complete for "Level-007". If 7 does not exceed maxLevel + 1, it also sends
 /// Start for "Level-008", so the next level opens as the current one closes.
 /// </summary>
 public static void LogPlayerLevel(int oldLevel, int newLevel)
 {
    if (oldLevel >= newLevel)
       return;
    if (oldLevel == newLevel)
       return;
    if(LevelingSystem.Levels.Count+1 <= oldLevel) // level +1 for count+1 and for next level
       return;
    GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,"PlayerProgress", "Level-" + newLevel.ToString("000"));
    if (newLevel <= SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel + 1)
    {
       GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,"PlayerProgress", $"Level-{(newLevel + 1).ToString("000")}");
    }
 }
 public static void AccauntUserPanelActivated()
 {
    GameAnalytics.NewDesignEvent("Account:UserPanel");
 }
 public static void AccauntInitScene()
 {
    GameAnalytics.NewDesignEvent("Account:InitScene");

    if (!PlayerPrefs.HasKey(PREFS_CODE_FIRST_LAUNCH))
    {
       GameAnalytics.NewDesignEvent("Account:FirstLaunch");
       PlayerPrefs.SetInt(PREFS_CODE_FIRST_LAUNCH, 1);
       PlayerPrefs.Save();
    }
 }
 public static void AccauntCreated(AccountAuthenticationType type)
 {
    var platform = type;
    GameAnalytics.NewDesignEvent($"Account:Created:{type}");
  
    Metrica.ReportEventInstallation("accaunt_created", string.Empty + platform);
 }
 public static void AccauntNotCreated(AccountAuthenticationType type)
 {
    GameAnalytics.NewDesignEvent($"Account:NotCreated:{type}");
 }
 public static void AccountLogin(AccountAuthenticationType type)
 {
    var platform = type;
    GameAnalytics.NewDesignEvent($"Account:AccountLogin:{type}");
    
    Metrica.ReportEventInstallation("accaunt_login", string.Empty + platform);
    Metrica.ReportSocialConnect(string.Empty + platform, "connect");
 }
 public static void AccountNotLogin(AccountAuthenticationType type)
 {
    GameAnalytics.NewDesignEvent($"Account:AccountNotLogin:{type}");
    
    Metrica.ReportEventInstallation("accaunt_login_fail", string.Empty + type);
 }
 public static void StartLoginProgress(AccountAuthenticationType type)
 {
    GameAnalytics.NewDesignEvent($"LoginProgress:Start:{type}");
    
    Metrica.ReportEventInstallation("start_login", string.Empty + type);
 }
 public static void BreakLoginProgress()
 {
    Metrica.ReportEventInstallation("break_login");
 }
 public static void AutoLoginProgress(string progress)
 {
    // An empty or null progress yields plain "auto_login", while "x" yields "auto_login_x".
    Metrica.ReportEventInstallation($"auto_login" + (string.IsNullOrEmpty(progress) ? string.Empty : $"_{progress}"));
 }
 /// <summary>
 /// A negative paramm means no value, so the event is sent without one, while zero or more is
 /// attached as the value. The Metrica event is sent either way and never carries paramm; for
 /// Authenticated with subEvent "ok" its name is "login_progress_Authenticated_ok".
 /// </summary>
 public static void SetLoginProgress(LoginProgress progress, string subEvent = "", float paramm = -1)
 {
    if (paramm < 0)
    {
       if (string.IsNullOrEmpty(subEvent))
       {
          GameAnalytics.NewDesignEvent($"LoginProgress:{progress}");
       }
       else
       {
          GameAnalytics.NewDesignEvent($"LoginProgress:{progress}:{subEvent}");
       }
    }
    else
    {
       if (string.IsNullOrEmpty(subEvent))
       {
          GameAnalytics.NewDesignEvent($"LoginProgress:{progress}", paramm);
       }
       else
       {
          GameAnalytics.NewDesignEvent($"LoginProgress:{progress}:{subEvent}", paramm);
       }
    }
    
    Metrica.ReportEventInstallation($"login_progress_{progress}" + (string.IsNullOrEmpty(subEvent) ? string.Empty : $"_{subEvent}"));
 }
 
 public static void TutorialAutoLoad()
 {
    GameAnalytics.NewDesignEvent("Tutorial:AutoLoad");
 }
 public static void TutorialPart2Start()
 {
    GameAnalytics.NewDesignEvent("Tutorial:Part2:Started");
 }
 public static void TutorialPart2End()
 {
    GameAnalytics.NewDesignEvent("Tutorial:Part2:Completed");
 }
 public static void MatchAbort(float time)
 {
    time = Mathf.Clamp(time, 0, float.MaxValue);

    GameAnalytics.NewDesignEvent("UI:AbortMatch:time", time);

    // Only the first matching bucket fires, so the previous checks set each bucket's real lower
    // bound: 20 seconds reports "0-30s" and 59.9 reports "0-60s".
    if (time < 15)
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:0-15s");
    }
    else if (time < 30)
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:0-30s");
    }
    else if (time < 60)
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:0-60s");
    }
    else if (time < 120)
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:60-120s");
    }
    else if (time < 180)
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:120-180s");
    }
    else
    {
       GameAnalytics.NewDesignEvent("UI:AbortMatch:180s+");
    }
 }
 public static void MatchSuccess(float time)
 {
    time = Mathf.Clamp(time, 0, float.MaxValue);

    GameAnalytics.NewDesignEvent("Speshial:MatchFindingTime", time);
 }
 public static void SendPurchaseEvent(Product product)
 {
    var currency = product.metadata.isoCurrencyCode;
    // Converts the localized price to hundredths as an integer, since GameAnalytics business
    // events take minor units. 4.99 becomes 499, and any further fraction is truncated.
    var amount = decimal.ToInt32(product.metadata.localizedPrice * 100);
    var store_specific_id = product.definition.storeSpecificId;
    
    GameAnalytics.NewBusinessEvent(currency, amount, string.Empty, store_specific_id, string.Empty);
 }

 public static void AddShowed(AddPlatform platform, AddType type, string revard)
 {
    GameAnalytics.NewDesignEvent($"Ads:{platform}:{type}");
    if (!string.IsNullOrEmpty(revard))
    {
       GameAnalytics.NewDesignEvent($"Ads:Revard:{revard}");
    }
 }
 public static void AddFailed(AddPlatform platform)
 {
    GameAnalytics.NewDesignEvent($"Ads:{platform}:Failed");
 }
 
 public static void AddPurchaseEvent(string product)
 {
    GameAnalytics.NewDesignEvent($"Purchase:{product}:{PurchasePlatformType()}");
 }

 public static void AddPurchaseFailEvent(string product)
 {
    GameAnalytics.NewDesignEvent($"PurchaseFail:{product}:{PurchasePlatformType()}");
 }

 public static void NewCharacterGeted(int charNumber, string characterId)
 {
    GameAnalytics.NewDesignEvent($"Character:Selection{charNumber.ToString("00")}:{characterId}");
 }
 
 /// <summary>
 /// Reports the average FPS overall and per current quality level name, then sends a leave event
 /// bucketed by FPS, with tutorial states taking precedence over in-game. Exceptions are logged
 /// rather than thrown.
 /// </summary>
 public static void ExitFromIngame()
 {
    try
    {
       float fullFps = HUDFPS.GetTotalFps();
       // A non-positive FPS counts as no measurement and skips both performance events, while the
       // leave event still falls into "less15".
       if (fullFps > 0)
       {
          GameAnalytics.NewDesignEvent($"Performance:BattleFPS", fullFps);
          GameAnalytics.NewDesignEvent($"Performance:QualityFPS:{QualitySettings.names[QualitySettings.GetQualityLevel()]}", fullFps);
       }

       if (GameState.AnyTutorialState())
       {
          GameAnalytics.NewDesignEvent($"Tutorial:Leave:{GetFPSEnding()}");
       }
       else if (GameState.activeState == GameState.State.InGame)
       {
          GameAnalytics.NewDesignEvent($"Session:Leave:{GetFPSEnding()}");
       }
    }
    catch (Exception e)
    {
       Debug.LogError($"ExitFromIngame: {e}");
    }
 }

 /// <summary>
 /// Buckets by strict upper bounds: 29.9 gives "less30", exactly 30 gives "less45", and 45 or more
 /// gives "more45".
 /// </summary>
 public static string GetFPSEnding()
 {
    float fullFps = HUDFPS.GetTotalFps();
    if (fullFps < 15)
    {
       return "less15";
    }

    if (fullFps < 30)
    {
       return "less30";
    }

    if (fullFps < 45)
    {
       return "less45";
    }

    return "more45";
 }
 
 /// <summary>
 /// The bundle identifier selects Live or Beta. iPhone and macOS players get the "iOs" prefix, and
 /// every other platform, editor included, gets "android", e.g. "androidBeta".
 /// </summary>
 private static string PurchasePlatformType()
 {
    var result = Application.identifier.ToLower() == "com.example.solletiaru" ? "Live" : "Beta";
    if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
       result = "iOs" + result;
    else
       result = "android" + result;
    return result;
 }

 public static void OnLobby()
 {
    _inGameConnectionFailCounter = 0;
 }
 public static void OnFinishGame()
 {
    GameAnalytics.NewDesignEvent("Photon:DisconsPerMatch", _inGameConnectionFailCounter);
    _inGameConnectionFailCounter = 0;
 }
 
 /// <summary>
 /// After a send, the same name is dropped for 20 seconds of unscaled time, so a zero timeScale
 /// does not stretch the window. If a send happens at 5s, a repeat at 10s is dropped and one at 25s
 /// goes through, because the stored 25 is no longer greater than the current time.
 /// </summary>
 public static void NewLimitedDesignEvent(string eventName)
 {
    int hash = eventName.GetHashCode();

    if (lastEventTime.ContainsKey(hash) && lastEventTime[hash] > Time.unscaledTime)
    {
       return;
    }
    
    GameAnalytics.NewDesignEvent(eventName);
    
    const float EVENT_TIME_LIMIT = 20;
    lastEventTime[hash] = Time.unscaledTime + EVENT_TIME_LIMIT;
 }
}
