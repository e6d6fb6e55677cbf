/*
 * Drives scene transitions. LoadScene filters repeated or overlapping requests, may start a game
 * session, then runs LoadSceneInternal as a named singleton coroutine. The coroutine first reaches
 * the preloading scene by one of three paths: forced (switch at once), background (show the
 * matchmaking panel) or normal (screenshot, fade, switch, fade out). It then refreshes factories,
 * unloads atlases and unused resources, and loads the target scene plus an optional additive one,
 * updating LoadingProgress along the way. isLoadingEnded is the guard that LoadScene and the
 * coroutine share. ExitToMenu leaves the room and forces a menu load if a load is still running.
 */
using System;
using System.Collections;
using AndroidPermissions;
using Assets.Scripts.RensaNor.Loading;
using Assets.Scripts.ClientMigration.ScenesLoading;
using Assets.Scripts.MatchGameRoom;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.LoadingScreen;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using Core.Shared.Factories;
using Shared.UnityHelpers;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Shared;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Core.ScenesLoading
{
    public class LoadingController
    {
        private ResourcesController resourceController;
        private MatchingUIController matchingUIController;
        private FadeController fadeController;

        /// <summary>
        /// Set by OnSceneLoaded when the active scene changes; the normal path polls it to wait for
        /// the preloading scene.
        /// </summary>
        private bool isSceneLoaded;

        /// <summary>
        /// Starts true so that the first request is not rejected as overlapping.
        /// </summary>
        private bool isLoadingEnded = true;
        

        public SceneType LastSceneType { get; private set; }
        /// <summary>
        /// Moves 0 → 0.1 (normal path only) → 0.2 → 0.3 → up to 0.85 during the async load → 1.
        /// </summary>
        public float LoadingProgress { get; private set; }
        public float WaitingTime { get; private set; }
        
        public LoadingController(ResourcesController newResourceController, FadeController newFadeController,
            MatchingUIController matchingUiController)
        {
            matchingUIController = matchingUiController;
            resourceController = newResourceController;
            fadeController = newFadeController;
        }

        public void LoadScene(SceneType sceneType, SceneType additiveSceneType, Action<string> sceneLoaded, bool forceLoad = false)
        {
            // A request for the scene already recorded is ignored, except for tutorial scenes,
            // which can be reloaded.
            if (LastSceneType == sceneType && !Client.ScenesManager.IsTutorialScene(sceneType))
            {
                return;
            }

            // While a load runs, only a forced request replaces it; any other request is dropped.
            if (!isLoadingEnded)
            {
                if (forceLoad)
                {
                    StopAllCoroutines();
                }
                else
                {
                    Debug.LogWarning("Error, somebody calls loading again. We are skipping it and continue current loading.");
                    return;
                }
            }

            // Recorded before the load finishes, so a repeated request for this scene during
            // loading hits the early return above.
            LastSceneType = sceneType;

            isLoadingEnded = false;

            // A session is started only when the game is not in an in-game state, not on the
            // finish board, and the target is not a tutorial scene.
            if (!GameState.AnyIngameState () && !GameState.IsFinishBoardState() && !Client.ScenesManager.IsTutorialScene(sceneType))
            {
                StartGameSession();
            }

            var sceneName = Client.ScenesManager.GetSceneName(sceneType);
            var additiveSceneName = Client.ScenesManager.GetSceneName(additiveSceneType);
            
            // Captured now because the coroutine resets it to false once loading completes.
            var loadBackground = Client.ScenesManager.BackroundLoading;

            // The name matches the one that StopAllCoroutines stops, which is how a forced load
            // cancels this run.
            SharedSingletons.CoroutinesController.StartSingletonCoroutine("LoadSceneInternal",
                LoadSceneInternal(sceneName, additiveSceneName, sceneLoaded, forceLoad, loadBackground));
        }


        /// <summary>
        /// Stops the three named coroutines the loader starts; this class is not a MonoBehaviour,
        /// so these go through the shared controller.
        /// </summary>
        private void StopAllCoroutines()
        {
            SharedSingletons.CoroutinesController.StopSingletonCoroutine("LoadSceneInternal");
            SharedSingletons.CoroutinesController.StopSingletonCoroutine("UnloadUnusedResources");
            SharedSingletons.CoroutinesController.StopSingletonCoroutine("UnloadUGUIAtlasses");
        }

        private IEnumerator LoadSceneInternal(string sceneName, string additiveSceneName, Action<string> sceneLoaded, bool forceLoad = false, bool loadBackground = false)
        {
            LoadingProgress = 0;
            WaitingTime = 0f;
            if (forceLoad)
            {
                // Forced path: switch to the preloading scene straight away with no fade, then
                // unload atlases while keeping the loading and matchmaking UI.
                SceneManager.LoadScene(Client.ScenesManager.GetSceneName(SceneType.PreloadingScene));
                yield return SharedSingletons.CoroutinesController.StartAndGetSingletonCoroutine("UnloadUGUIAtlasses", resourceController.UnloadUGUIAtlasesExcludeLoading(UILoadingBase.Instance?.gameObject, matchingUIController?.gameObject));
            }
            else if (loadBackground)
            {
                // Background path: keeps the current scene on screen under the matchmaking panel,
                // with no screenshot or fade.
                MatchingUIController.ShowMatchMakingPanel(true);
            }
            else
            {
                // Switches the battle canvas to screen-space camera so the main camera renders the
                // UI that the screenshot captures.
                AttachUGUIToCamera();

                yield return null;

                var cameraMain = Camera.main;

                // make screen shot
                yield return new WaitForEndOfFrame();
                // The preceding wait for end of frame lets rendering finish before the camera
                // image is captured.
                yield return fadeController.TakeScreenshot(cameraMain);

                // fade in
                fadeController.ShowScreenshot();
                // The loop below waits for this fade animation to finish before the scene is
                // replaced.
                fadeController.ShowFadeAnimation();

                while (fadeController.IsAnimatorPlaying())
                {
                    yield return null;
                }

                isSceneLoaded = false;
                // The flag is reset and the handler attached before LoadScene, so the change to
                // the preloading scene is not missed.
                SceneManager.activeSceneChanged += OnSceneLoaded;
                SceneManager.LoadScene(Client.ScenesManager.GetSceneName(SceneType.PreloadingScene));

                while (!isSceneLoaded)
                {
                    yield return null;
                }

                yield return new WaitForEndOfFrame();

                LoadingProgress = 0.1f;
            
                // fade out
                if (!loadBackground)
                {
                    // WaitForSeconds uses scaled time and would barely advance while time is
                    // stopped, so near-zero time scale starts the fade without waiting.
                    if (Time.timeScale > 0.1f)
                        yield return new WaitForSeconds(fadeController.StartFade());
                    else
                        fadeController.StartFade();
                }
            }

            GameObjectsCacheSettings.RefreshFactories();

            yield return null;

            LoadingProgress = 0.2f;

            // Both unloads keep the loading screen and matchmaking UI objects, which stay visible
            // during the rest of the load.
            yield return SharedSingletons.CoroutinesController.StartAndGetSingletonCoroutine("UnloadUGUIAtlasses", resourceController.UnloadUGUIAtlasesExcludeLoading(UILoadingBase.Instance?.gameObject, matchingUIController?.gameObject));

            LoadingProgress = 0.3f;

            yield return SharedSingletons.CoroutinesController.StartAndGetSingletonCoroutine("UnloadUnusedResources", resourceController.UnloadUnusedResources());

            LoadingProgress = 0.3f;
            
            var asyncLoad = SceneManager.LoadSceneAsync(sceneName);

            while (!asyncLoad.isDone)
            {
                // Maps async progress 0..1 onto 0.3..0.85; for example, 0.5 gives 0.575.
                LoadingProgress = 0.3f + 0.55f * asyncLoad.progress;

                yield return null;
            }

            yield return null;

            // The additive scene loads only after the main scene is done, and only when a name was
            // resolved.
            if (!String.IsNullOrEmpty(additiveSceneName))
            {
                asyncLoad = SceneManager.LoadSceneAsync(additiveSceneName, LoadSceneMode.Additive);

                while (!asyncLoad.isDone)
                {
                    yield return null;
                }
            }

            LoadingProgress = 1;

            // Cleared before the callback runs, so a LoadScene call made from the callback is not
            // rejected as overlapping.
            isLoadingEnded = true;

            sceneLoaded?.Invoke(sceneName);

            // In game, the server is told the user loaded and the battle HUD is made; otherwise
            // the loading screen is removed.
            if (Client.StatusManager.IsInGameState())
            {
                Client.UnityNetworkController.UserLoaded();
                GameState.OnStartGame();
                UIController.Generate();
            }
            else
            {
                UILoadingBase.Instance?.HideAndDestroy();
            }
            
            Client.ScenesManager.BackroundLoading = false;
        }
        
        /// <summary>
        /// One-shot handler that removes itself after the first active-scene change.
        /// </summary>
        private void OnSceneLoaded(Scene previousScene, Scene newScene)
        {
            isSceneLoaded = true;
            SceneManager.activeSceneChanged -= OnSceneLoaded;
        }

        private void AttachUGUIToCamera()
        {
            // Without a battle UI manager there is nothing to reattach.
            if (!UIBattleManager.Instance)
            {
                return;
            }

            var canvas = UIBattleManager.Instance.GetComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = Camera.main;
            canvas.planeDistance = 1;

            // A mask of -1 sets every layer bit, so the main camera renders all layers.
            Camera.main.cullingMask = -1;
        }

        private void StartGameSession()
        {
            TutorialManager.OnStartCombat();

            // The room name is saved only for a logged-in PlayFab session.
            if (PlayFabCtrl.IsLogged)
                PlayFabUserInfoCtrl.SaveLastRoom(MatchRoomController.Room.Name);

            GameState.OnLoadingScene();
        }

        public void ExitToMenu()
        {
            ExitToMenuInternal();

            // Passes whether a load is still running as forceLoad, so an ongoing load is replaced
            // rather than skipped. It still returns early if the last scene was already the main
            // menu.
            LoadScene(SceneType.MainMenu, SceneType.None, null, !isLoadingEnded);
        }

        private static void ExitToMenuInternal()
        {
            // Always leaves the room; the group is left only when in game, and the finish board is
            // only marked as closing.
            PhotonNet.LeaveRoom();
            
            if (GameState.activeState == GameState.State.InGame)
                MatchRoomNet.LeaveGroup();

            if (GameState.activeState == GameState.State.FinisBoard)
                GameState.IsFinishBoardClosing = true;

            StatisticCtrl.ExitFromIngame();
            TutorialManager.OnFinishCombat();
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat))
                TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat, false);
        }
    }
}
