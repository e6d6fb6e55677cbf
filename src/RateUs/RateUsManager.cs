/*
 * Decides whether the rate-the-app prompt may be shown, keeping its state in PlayerPrefs through
 * Save and Load. Awake sets the singleton and prepares that state. On first run it stores a year
 * block equal to now. Once the show count reaches its limit, it resets the count and blocks the
 * prompt for a year. On a new build version it stores the version, sets the next allowed show time
 * and clears the dismissed-in-this-build flag. ShowRateUs returns true only if the prompt was not
 * dismissed in this build, the count is below the limit, both block times have passed, and one of
 * the two trigger flags is set at a high enough player level. RateUsPanel writes the user's choice
 * back through Save.
 */
using System;
using static Core.Client;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace RateUs
{
    public class RateUsManager : MonoBehaviour
    {
        /// <summary>
        /// Only the first instance is kept as Instance, but any later instance still runs the rest
        /// of Awake against the same PlayerPrefs.
        /// </summary>
        public static RateUsManager Instance { get; private set; }
        
        /// <summary>
        /// Trigger flag; RateUsPanel.HideRateUs resets it to false.
        /// </summary>
        public static bool WinGame { get; set; }
        
        public static bool BestPlayer { get; set; }
        
        /// <summary>
        /// Hours to wait before the next show. It is read here for new builds and by RateUsPanel
        /// when the window is closed.
        /// </summary>
        public float respawnRate;
        [SerializeField] protected float minLevelShowRateUsForBestPlayer;
        [SerializeField] protected float minLevelShowRateUsForWinGame;
        /// <summary>
        /// Limit on the stored CountShowRateUs. At or above it, ShowRateUs refuses and Awake starts
        /// a one-year block.
        /// </summary>
        [SerializeField] protected int сountShowRateUs;
        /// <summary>
        /// When true, a new build delays the first show by respawnRate hours; when false, the
        /// prompt may show straight away.
        /// </summary>
        [SerializeField] protected bool isRespawnRateToNewBuild = true;

        public void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            if (!PlayerPrefs.HasKey("BlockDataInYearRateUs")) //Присваем когда пользователь установил новую версию приложения
            {
                // A year block equal to the current server time has already passed by the time
                // ShowRateUs runs, so it blocks nothing.
                Save(blockDataInYearRateUs: MathHelper.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime));
            }

            if (PlayerPrefs.HasKey("CountShowRateUs")) //Блокируем показ окна если окно было закрыто или оценено заданное число раз на одном аккаунте
            {
                // For example, with a limit of 3 and a stored count of 3, the count goes back to 0
                // and the block moves to server time plus one year.
                if (PlayerPrefs.GetInt("CountShowRateUs") >= сountShowRateUs)
                {
                    var newTime = PlayFabCtrl.ServerTime.AddYears(1);
                    var newTimeSecondTest = MathHelper.ToJavaScriptMilliseconds(newTime);

                    Save(countShowRateUs: 0, blockDataInYearRateUs: newTimeSecondTest); //Показ осуществляется раз в год
                }
            }

            // Runs when no build version is stored or the stored one differs from the current
            // build.
            if (!PlayerPrefs.HasKey("BuildVersionRateUs") || !PlayerPrefs.GetString("BuildVersionRateUs").Equals(PlayFabSessionController.PlayFabConnectionData.BuildVersion))
            {
                var serverTime = PlayFabCtrl.ServerTime;
                var currentMilliseconds = MathHelper.ToJavaScriptMilliseconds(serverTime);
           
                var newTime = serverTime.AddHours(respawnRate);
                var newTimeMilliseconds = MathHelper.ToJavaScriptMilliseconds(newTime);

                if (isRespawnRateToNewBuild) //Показ окна будет через respawnRate(количество) часов
                {
                    // With no stored count, the count is also set to 0. Otherwise the existing
                    // count is kept and only the build flag is cleared.
                    if (!PlayerPrefs.HasKey("CountShowRateUs"))
                    {
                        Save(PlayFabSessionController.PlayFabConnectionData.BuildVersion, newTimeMilliseconds, 0, 0);
                    }
                    else
                    {
                        Save(PlayFabSessionController.PlayFabConnectionData.BuildVersion, newTimeMilliseconds, showInCurrentBuild: 0);
                    }
                }
                else
                {
                    if (!PlayerPrefs.HasKey("CountShowRateUs"))
                    {
                        Save(PlayFabSessionController.PlayFabConnectionData.BuildVersion, currentMilliseconds, 0, 0);
                    }
                    else
                    {
                        Save(PlayFabSessionController.PlayFabConnectionData.BuildVersion, currentMilliseconds, showInCurrentBuild: 0);
                    }
                }
            }
        }

        public bool ShowRateUs()
        {
            // The checks run from cheapest to most specific. Any block returns false before the
            // trigger flags are looked at, so no metrica event is sent then.
            var rateUs = Load();
            var countShowRateUs = rateUs.CountShowRateUs;
            
            if (rateUs.ShowInCurrentBuild == 1)
            {
                return false;
            }

            // Both block times are stored as millisecond values and are converted to DateTime so
            // they can be compared with server time.
            var blockDataInYearRateUs = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(rateUs.BlockDataInYearRateUs));
            var blockDataShowRateUs = MathHelper.ToDateTimeFromJavaMilliseconds(Convert.ToInt64(rateUs.BlockDataShowRateUs));
            
            if (countShowRateUs >= сountShowRateUs || blockDataInYearRateUs.CompareTo(PlayFabCtrl.ServerTime) > 0)
            {
                return false;
            }

            if (blockDataShowRateUs.CompareTo(PlayFabCtrl.ServerTime) > 0)
            {
                return false;
            }
            
            //Отдельные проверки на уровень игрока для 2х ситуаций при которых показывается окно оценки
            
            if (BestPlayer && PlayFabUserInfoCtrl.currentLevel >= minLevelShowRateUsForBestPlayer) //Игрок победил ГГ
            {
                // BestPlayer is checked first, so when both flags are set the event is reported as
                // "strong_positive".
                Core.Metrica.Metrica.ReportEventRateUs(null, "strong_positive");
                return true;
            }

            if (WinGame && PlayFabUserInfoCtrl.currentLevel >= minLevelShowRateUsForWinGame) //Конец матча
            {
                Core.Metrica.Metrica.ReportEventRateUs(null, "min_player_level");
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Загружаем данные для показа окна
        /// </summary>
        public RateUs Load()
        {
            // Each field is read separately through PlayerPrefsHandler.
            var rateUsItem = new RateUs
            {
                BuildVersionRateUs = PlayerPrefsHandler.GetBuildVersionRateUs(),
                BlockDataShowRateUs = PlayerPrefsHandler.GetBlockDataShowRateUs(),
                CountShowRateUs = PlayerPrefsHandler.GetCountShowRateUs(),
                ShowInCurrentBuild = PlayerPrefsHandler.GetShowInCurrentBuild(),
                BlockDataInYearRateUs = PlayerPrefsHandler.GetBlockDataInYearRateUs()
            };

            return rateUsItem;
        }
        
        /// <summary>
        /// Методы которые отвечают за сохранения локальных данных
        /// </summary>
        public void Save([CanBeNull] string buildVersionRateUs = null, float? blockDataShowRateUs = null, int? countShowRateUs = null,
            int? showInCurrentBuild = null, float? blockDataInYearRateUs = null)
        {
            // Each argument left null keeps its stored value, so callers update only the fields
            // they name.
            if (buildVersionRateUs != null)
            {
                PlayerPrefsHandler.SaveBuildVersionRateUs(buildVersionRateUs);
            }
            
            if (blockDataShowRateUs != null)
            {
                PlayerPrefsHandler.SaveBlockDataShowRateUs(blockDataShowRateUs.Value);
            }
            
            if (countShowRateUs != null)
            {
                PlayerPrefsHandler.SaveCountShowRateUs(countShowRateUs.Value);
            }
            
            if (showInCurrentBuild != null)
            {
                PlayerPrefsHandler.SaveShowInCurrentBuild(showInCurrentBuild.Value);
            }

            if (blockDataInYearRateUs != null)
            {
                PlayerPrefsHandler.SaveBlockDataInYearRateUs(blockDataInYearRateUs.Value);
            }
        }
    }
}
