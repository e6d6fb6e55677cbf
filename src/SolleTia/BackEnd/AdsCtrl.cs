namespace SolleTia.BackEnd
{
    using System;
    using UnityEngine;
    using Core.PlayFab.Structures;
    using Core.Metrica;
    using UI.UGUI;

#if UNITY_ANDROID || UNITY_IOS
    using UnityEngine.Advertisements;
#endif

    public class AdsCtrl : MonoBehaviour
    {
        public static Action OnUpdateAdsInfo;

        bool isReady = false;
        static bool isAdsLocked;
        public static int BattlesLeftCount => Mathf.CeilToInt(1f / (instance?.adsSettings?.ViewsForBattle)??1);

        static AdsCtrl instance;
        static Action<bool> savedCallBack = null;
        static object savedFunctionalParameter = null;

        Core.PlayFab.Structures.AdsSettings adsSettings;
        Core.PlayFab.Structures.AdsPlayerInfo adsInfo;
        public Core.PlayFab.Structures.AdsPlayerInfo AdsInfo
        {
            get
            {
                if (adsInfo == null)
                {
                    adsInfo = new Core.PlayFab.Structures.AdsPlayerInfo
                    {
                        AttemptsLeft = adsSettings.ViewsMaxCount,
                    };
                }
                return adsInfo;
            }
            set
            {
                adsInfo = value;
                if (adsInfo != null)
                {
                    OnUpdateAdsInfo?.Invoke();
                }
            }
        }

        public static int FreeSoftCurrencyAmount => instance.adsSettings.SoftCurrencyAmount;
        public static int FreeHardCurrencyAmount => instance.adsSettings.HardCurrencyAmount;
        public static int ChestOpenSpeedUpTime => instance.adsSettings.ChestBoostMinutes;
        public static int UpgradesSpeedUpTime => instance.adsSettings.UpgradeBoostMinutes;
        public static int PremiumProlongTime => instance.adsSettings.PremiumBoostMinutes;
        public static int WorkshopSpeedUpTime => instance.adsSettings.WorkshopBoostMinutes;
        public static float DailyRewardsBonusPercent => instance.adsSettings.DailyRewardBoostPercent;
        public static float[] QuestRewardBoostPercent => instance.adsSettings.QuestRewardBoostPercent;

        public static ShowAdsAvailability AdsAvailability
        {
            get
            {
                if (isAdsLocked)
                    return ShowAdsAvailability.Waiting;

                instance.isReady = IsReadyRewardedAd(true);
                if (!instance.isReady)
                {
                    return ShowAdsAvailability.NotAvailable;
                }

                bool needMoreAttempts = false;
                if (instance.AdsInfo.LastRefreshDate != null)
                {
                    DateTime date = PlayFabUtilities.ToDateTimeFromJavaMilliseconds((long)instance.AdsInfo.LastRefreshDate);
                    needMoreAttempts = (PlayFabCtrl.ServerTime - date).TotalDays > 1;
                }

                if (instance.AdsInfo.AttemptsLeft > 0
                    || needMoreAttempts)
                {
                    return ShowAdsAvailability.Available;
                }

                return ShowAdsAvailability.NeedMoreAttempts;
            }
        }

        public static bool CanShowFinishboardAds { get => instance.isReady; }

        public static void ShowRewardedAds(object functionalParameter, Action<bool> callBack = null)
        {
            savedFunctionalParameter = functionalParameter;
            ShowRewardedAdImpl(callBack);
        }

        void Awake()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.onTitleDataUpdated += OnTitleDataUpdated;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        void OnLogOut()
        {
            AdsInfo = null;
        }

        void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabTitleDataCtrl.onTitleDataUpdated -= OnTitleDataUpdated;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey("adsInfo"))
            {
                string data = PlayFabUserInfoCtrl.userReadOnlyData["adsInfo"].Value;
                AdsInfo = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Core.PlayFab.Structures.AdsPlayerInfo>(data);
            }
        }

        void OnTitleDataUpdated()
        {
            if (PlayFabTitleDataCtrl.TitleData.ContainsKey("adsSettings"))
            {
                string data = PlayFabTitleDataCtrl.TitleData["adsSettings"];
                adsSettings = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Core.PlayFab.Structures.AdsSettings>(data);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            instance = this;
            Initialize();
            isReady = IsReadyRewardedAd(true);
        }

        #region STATIC_METHODS

        void Initialize()
        {
            Core.Debug.Log("Init Ads");

#if UNITY_ANDROID || UNITY_IOS
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
            }
#endif
        }

        public static bool IsReadyRewardedAd(bool forceUpdate)
        {
            if (instance == null)
            {
                return false;
            }

#if UNITY_ANDROID || UNITY_IOS
            if (forceUpdate)
            {
                instance.isReady = Advertisement.IsReady("rewardedVideo");
            }
#endif
            return instance.isReady;
        }

        static void ShowRewardedAdImpl(Action<bool> callBack = null)
        {
            savedCallBack = null;
#if UNITY_ANDROID || UNITY_IOS
            instance.isReady = Advertisement.IsReady("rewardedVideo");
            if (instance.isReady)
            {
                isAdsLocked = true;
                savedCallBack = callBack;
                var showOptions = new ShowOptions { resultCallback = handleShowResult };
                Advertisement.Show("rewardedVideo", showOptions);
            }
#endif
        }

#if UNITY_ANDROID || UNITY_IOS
        static void handleShowResult(ShowResult result)
#else
        static void handleShowResult(object result)
#endif
        {
#if UNITY_ANDROID || UNITY_IOS
            instance.isReady = Advertisement.IsReady("rewardedVideo");
            switch (result)
            {
                case ShowResult.Finished:
                    PlayFabGetAdsRevard(savedFunctionalParameter, savedCallBack);
                    return;
                case ShowResult.Skipped:
                    //The ad was skipped before reaching the end.
                    break;
                case ShowResult.Failed:
                    StatisticCtrl.AddFailed(StatisticCtrl.AddPlatform.Unity);
                    break;
            }
#else
            instance.isReady = false;
#endif
            savedCallBack?.Invoke(false);
            isAdsLocked = false;
        }

        static void PlayFabGetAdsRevard(object functionParameter, Action<bool> callBack)
        {
            var request = new PlayFab.ClientModels.ExecuteCloudScriptRequest
            {
                FunctionName = "grantAdsRevard",
                SpecificRevision = 760,
                FunctionParameter = functionParameter,
            };
            PlayFab.PlayFabClientAPI.ExecuteCloudScript(request,
            result =>
            {
                try
                {
                    if (!(result.FunctionResult is PlayFab.Json.JsonObject func_result))
                    {
                        Core.Debug.LogError("Error !\n" + result.Error?.Error + "\n" + result.Error?.StackTrace);
                        callBack?.Invoke(false);
                        isAdsLocked = false;
                        return;
                    }

                    Core.Debug.LogPlayFab(result.FunctionResult);
                    string status = func_result["status"] as string;
                    if (status == "OK")
                    {
                        string eventName = "video_ads_watch";
                        string place = ((functionParameter as dynamic).adsType == AdsCtrl.AdsType.PostCombatAds.ToString()) ? "PostCombat" : "MainScreen";
                        string typeMetrica = AdsHelper.GetTypeAdsMetrica((AdsCtrl.AdsType)Enum.Parse(typeof(AdsCtrl.AdsType), (string)(functionParameter as dynamic).adsType));

                        dynamic questId = null;
                        if ((functionParameter as dynamic).adsType == AdsCtrl.AdsType.QuestAddProgressAds.ToString())
                        {
                            questId = (functionParameter as dynamic).itemId;
                        }

                        object typeEvent = AdsHelper.GetRewardCount((AdsCtrl.AdsType)Enum.Parse(typeof(AdsCtrl.AdsType), (string)(functionParameter as dynamic).adsType), 
                            questId);

                        Metrica.ReportEvent(eventName, new { location = place, 
                            adType = typeMetrica, 
                            type = typeEvent, 
                            count = AdsCtrl.instance.AdsInfo.AttemptsLeft });

                        PlayFabUserInfoCtrl.UpdateUserInfo(success =>
                        {
                            isAdsLocked = false;
                            callBack?.Invoke(true);
                        }, true, true);
                        return;
                    }
                }
                catch (Exception e)
                {
                    Core.Debug.LogErrorPlayFab($"PlayFabGetAdsRevard parse: {result.FunctionResult} || {e}");
                }

                isAdsLocked = false;
                callBack?.Invoke(false);
            },
            error =>
            {
                isAdsLocked = false;
                callBack?.Invoke(false);
                PlayFabErrorCtrl.onError(error);
            });
        }

        #endregion

        public enum AdsType
        {
            DailyRewardAds = 10,
            UpgradeSpeedUpAds = 20,
            WorkshopSpeedUpAds = 30,
            QuestAddProgressAds = 40,
            ChestSpeedUpAds = 50,
            PremiumProlongAds = 60,
            GetHardCurrencyAds = 70,
            GetSoftCurrencyAds = 80,
            PostCombatAds = 90,
        }
    }
}
