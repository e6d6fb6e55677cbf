/*
 * Switches client scenes by mapping scene types to scene names through a serialized table. Loads
 * and menu exits are handed to a LoadingController, while the custom dedicated game type loads its
 * mode's additive scene directly. Start must run before any load, exit or progress call, since it
 * creates the loading controller and registers this object as Client.ScenesManager. Both exits
 * reset the time scale, the network reconnect data, the status and the match type before the
 * controller takes over. GetSceneName also updates IsThisTutorialScene as a side effect.
 */
using System;
using System.Collections;
using Assets.Scripts.RensaNor.Loading;
using ClientMigration.Core;
using Core.GameType;
using Core.Matchmaking;
using Core.MatchTypeHandler;
using Core.Shared.ScenesManagment;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.ScenesLoading
{
    public class ScenesManagerClient : MonoBehaviour
    {
        /// <summary>
        /// Created in Start; null until then.
        /// </summary>
        private LoadingController loadingController;

        [SerializeField]
        private FadeController fadeController;

        [SerializeField]
        private MatchingUIController matchingUiController;

        [SerializeField]
        private EditorSceneManager[] editorScenesManagers;

        public bool BackroundLoading { get; set; }
        /// <summary>
        /// Set only by the additive loading coroutine on the dedicated path.
        /// </summary>
        public bool IsAdditiveSceneLoaded;

        /// <summary>
        /// Written by GetSceneName on each lookup of a real scene type.
        /// </summary>
        public bool IsThisTutorialScene;

        public void Start()
        {
            // Kept across scene loads so this object can keep driving later loads.
            DontDestroyOnLoad(gameObject);
            Client.ScenesManager = this;
            loadingController = new LoadingController(new ResourcesController(), fadeController, matchingUiController);

            // Other game types initialise the matching UI and go straight to the main menu. The
            // dedicated type loads only the additive scene for its game mode, on the shared
            // coroutine runner.
            if (Client.PlayFabSessionController.GameType != GameTypes.Custom_Dedicated)
            {
                matchingUiController.Initialize(fadeController);
                SceneManager.LoadScene(GetSceneName(SceneType.MainMenu));
            }
            else
            {
                SharedSingletons.CoroutinesController.StartSimpleCoroutine(LoadAdditiveSceneAsync(Client.ScenesManager.GetSceneName(
                Client.PlayFabSessionController.PlayFabConnectionData.GameMode.ToAdditiveSceneType())));
            }
        }

        public void LoadSharedScene(
            MatchType matchType,
            Action<string> sceneLoaded = null,
            bool forceLoad = false)
        {
            // A match type supplies both the shared scene and the additive scene loaded with it.
            LoadScene(
                matchType.ToSharedSceneType(),
                matchType.ToAdditiveSceneType(),
                forceLoad,
                sceneLoaded);
        }

        public void LoadScene(SceneType sceneType, SceneType additionalSceneType = SceneType.None
            , bool forceLoad = false, Action<string> sceneLoaded = null)
        {
            var sceneName = GetSceneName(sceneType);

            // An unmapped type yields an empty name, so the load is aborted with an error instead
            // of being passed on.
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("Try load scene with empty name!!!");
                return;
            }

            Debug.LogLoading($"Load scene named = {sceneName}");
            loadingController.LoadScene(sceneType, additionalSceneType, sceneLoaded, forceLoad);
        }

        public void ExitToMenuAndLockMatchTypeChanging()
        {
            // Differs from ExitToMenu only in the lock state it passes to the match type handler.
            CurrentMatchTypeHandler.UpdateLockedState(true);

            ExitToMenuInternal();

            loadingController.ExitToMenu();
        }

        public void ExitToMenu()
        {
            CurrentMatchTypeHandler.UpdateLockedState(false);

            ExitToMenuInternal();

            loadingController.ExitToMenu();
        }

        private void ExitToMenuInternal()
        {
            // Normal speed is restored in case a finished match left the game slowed down.
            Time.timeScale = 1;
            Client.UnityNetworkController.ConnectionControllerClient.DisconnectCompletely();

            Client.MatchmakingController.PlayWithBots = false;
            Client.UnityNetworkController?.ConnectionControllerClient?.ClearRecconectData();
            // Clears the reconnect marker stored in PlayerPrefs.
            PlayerPrefs.SetInt("NeedToRecconect", 0);
            Client.StatusManager.SetStatus(global::Shared.UnityHelpers.ClientStatusType.StateUndefined);

            SolleTia.BackEnd.PlayFabUserInfoCtrl.UpdateStatistics();

            CurrentMatchTypeHandler.SetMatchType(MatchType.Any);
        }

        public string GetSceneName(SceneType sceneType)
        {
            // The first table entry with the matching type wins; with no match the name stays
            // empty.
            var sceneName = string.Empty;

            foreach (var editorSceneManager in editorScenesManagers)
            {
                if (!editorSceneManager.SceneType.Equals(sceneType)) continue;

                sceneName = editorSceneManager.Scene;
                break;
            }

            // Every real scene type except None and PreloadingScene clears the flag, so a tutorial
            // lookup may clear it and then set it again below.
            if (sceneType != SceneType.None && sceneType != SceneType.PreloadingScene)
            {
                // reset tutorial scene flag
                IsThisTutorialScene = false;
            }

            // if tutorial scene type has no scene name - use the built-in tutorial scene name
            if (string.IsNullOrEmpty(sceneName) && IsTutorialScene(sceneType)) {
                // Reached only when the table has no entry for the tutorial type; a table entry
                // takes precedence and leaves the flag false.
                sceneName = GetTutorialSceneName(sceneType);
                IsThisTutorialScene = true;
            }

            return sceneName;
        }

        /// <summary>
        /// Reverse lookup of the table; the first entry with an equal scene name wins, and
        /// UndefinedScene means no match.
        /// </summary>
        public SceneType GetSceneTypeFromName(string sceneName)
        {
            foreach (var editorSceneManager in editorScenesManagers)
            {
                if (editorSceneManager.Scene != sceneName) continue;
                return editorSceneManager.SceneType;
            }

            return SceneType.UndefinedScene;
        }

        private IEnumerator LoadAdditiveSceneAsync(string sceneName)
        {
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            // Polls once per frame until the additive load completes.
            while (!asyncLoad.isDone)
                yield return null;

            IsAdditiveSceneLoaded = true;
        }

        public SceneType GetLastSceneType()
        {
            // The dedicated path never goes through the loading controller, so the active scene's
            // name is mapped back instead.
            if (Client.PlayFabSessionController.GameType == GameTypes.Custom_Dedicated)
            {
                return GetSceneTypeFromName(SceneManager.GetActiveScene().name);
            }

            return loadingController.LastSceneType;
        }

        public float GetLoadingProgress()
        {
            return loadingController.LoadingProgress;
        }

        public float GetLoadingWaitingTime()
        {
            return loadingController.WaitingTime;
        }

        public bool IsTutorialScene(SceneType sceneType) {
            return sceneType == SceneType.TutorialDeathmatch || 
                   sceneType == SceneType.TutorialDeathMatchSchematic || 
                   sceneType == SceneType.TutorialWaterDefence ||
                   sceneType == SceneType.TutorialWaterDefenceSchematic;
        }

        /// <summary>
        /// Fixed scene names for the four tutorial types; any other type gets an empty string.
        /// </summary>
        private string GetTutorialSceneName(SceneType sceneType) {
            switch (sceneType) {
                case SceneType.TutorialDeathmatch:
                    return "TutorialDeathmatch";
                case SceneType.TutorialWaterDefence:
                    return "TutorialCapturePoints";
                case SceneType.TutorialDeathMatchSchematic:
                    return "tutor_schematic_CP";
                case SceneType.TutorialWaterDefenceSchematic:
                    return "tutor_schematic_WD";
            }
            
            return string.Empty;
        }
    }

    /// <summary>
    /// One row of the scene table. Scene is the name used for loading and for reverse lookup, and
    /// SceneType is the key.
    /// </summary>
    [Serializable]
    public class EditorSceneManager
    {
        public string Name;
        public SceneType SceneType;
        public string Scene;
    }
}
