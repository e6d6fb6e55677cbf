/*
 * Scene object that holds the PlayFab and matchmaking settings set in the inspector. On Awake it
 * survives scene loads and registers itself as Client.PlayFabSessionController, which request
 * building and the server searcher read for versions and cohorts. Start sets up load test bots
 * and, when enabled, copies every Unity log message into a file.
 */
using Core;
using Core.GameType;
using Core.LoadTestBots;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Matchmaking
{
    public class PlayFabSessionController : MonoBehaviour
    {
        /// <summary>
        /// Read through the PlayFabConnectionData property. Its BuildVersion and ServerVersion feed
        /// the games queries.
        /// </summary>
        [SerializeField, UsedImplicitly] private PlayFabConnectionData playFabConnectionData;
        [SerializeField] [UsedImplicitly] public GameTypes GameType;
        [SerializeField] public CohortsConfig CohortsConfig;

        [Header("Local Game Auth Data")] 
        public string Login;
        public string Password;

        [SerializeField, UsedImplicitly]
        public bool JoinToStartedGames;
        public bool WriteLogFile;
        
        public bool IsLoadTestBot;

        public bool UseDefaultRegionInEditor;

        [Header("Region Options")]
        public string DefaultCountryCode = "DE";
        public string DefaultCountinentCode = "EU";
        public string DefaultRegionName = "EU";

        public PlayFabConnectionData PlayFabConnectionData => playFabConnectionData;

        [UsedImplicitly]
        private void Awake()
        {
            // Keeps this object across scene loads, so the reference held by Client stays live.
            DontDestroyOnLoad(this);

            Client.PlayFabSessionController = this;
        }

        [UsedImplicitly]
        private void Start()
        {
            Initialize();
            
            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                LoadTestBotsHandler.InitializeMonitors();
                LoadTestBotsHandler.InitializeListener();
                LoadTestBotsHandler.DisableSounds();
            }

            if (Core.Debug.WriteLogFile())
            {
                Application.logMessageReceived += ApplicationOnLogMessageReceived;
            }
        }

        /// <summary>
        /// Receives messages of every log type together with their stack traces, not only errors.
        /// </summary>
        private static void ApplicationOnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            Core.Debug.WriteInFile($"{condition}: {stackTrace}");
        }

        private void Update()
        {
            // Pressing L wipes all PlayerPrefs, including the saved lobby id and the reconnect
            // flag.
            if (Input.GetKeyDown(KeyCode.L))
            {
                PlayerPrefs.DeleteAll();
            }
        }
        
        private void Initialize()
        {
        }
    }
}
