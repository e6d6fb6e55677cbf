/*
 * Loading overlay that fades in and out around in-game play and drives a small loading state
 * machine. Show moves an inactive screen to beforeLoading, and Update advances it to loading once
 * the fade-in reaches full alpha. Hide forces it back to inActive. UpdateMainPanel runs every
 * frame regardless of state and decides visibility from GameState and the loading state. Every
 * GameState change goes through OnPause, which toggles the disconnection panel.
 */
using Assets.Scripts.UI.ResultScreen;
using Core;
using static Core.Client;
using Core.Shared.GameLogic;
using Assets.Scripts.UI.Effects;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.UI.LoadingScreen
{
#pragma warning disable S2763
    public class UILoadingScreen : MonoBehaviour
    {
        #region serialized

        [SerializeField]
        private Image background;

        [SerializeField]
        private Image[] locationSchemes;

        [SerializeField]
        private TipsShower tipsShower;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private UIPlayerPreviewFramesCtrl frameCtrl;

        [SerializeField]
        private UIDisconnectionPanel disconectionPanel;

        #endregion

        protected LoadingScreenState state;

        public string loadingSceneName { get; set; }

        public void Show(string targetSceneName)
        {
            // A repeated Show while any loading state is active is ignored, so a second target
            // scene cannot replace the first.
            if(state != LoadingScreenState.inActive)
                return;

            Debug.Log(string.Format("START LOADING!"));
            loadingSceneName = targetSceneName;
            StopAllCoroutines();
            // Reset zeroes alpha so the fade below starts from transparent; its OnPause(false)
            // call can reactivate the object, because the state is still inActive here, unless the
            // game is in Tutorial or FinisBoard.
            Reset();
            gameObject.SetActive(true);
            EnableLocationScheme(targetSceneName);
            state = LoadingScreenState.beforeLoading;
            UpdateInGameUsers();

            Debug.LogError("REMOVEDD");
            frameCtrl.ShowPlayersEquipment();
            frameCtrl.UpdatePlayers();
            StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 0, 1, 0.5f, null));
        }

        private void EnableLocationScheme(string targetSceneName)
        {
            // Only schemes whose GameObject name equals the target scene name are shown; if none
            // match, all are hidden.
            for (var i = 0; i < locationSchemes.Length; i++)
            {
                bool active = locationSchemes[i].name == targetSceneName;
                locationSchemes[i].gameObject.SetActive(active);
            }
        }

        private void UpdateInGameUsers()
        {
            Debug.LogError("REMOVEDD");
        }

        public void Hide()
        {
            StopAllCoroutines();
            state = LoadingScreenState.inActive;
            // Re-running the state handler after forcing inActive lets OnPause show the
            // disconnection panel when the game is in an in-game state.
            OnStateChanged(GameState.activeState);
            disconectionPanel.Reset();
        }

        private void Reset()
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(false);
            OnPause(false);
            disconectionPanel.Reset();
        }

        private void Start()
        {
            Reset();
            // Subscribed here and removed in OnDestroy; the immediate call applies the current
            // GameState without waiting for a change.
            GameState.onStateChanged += OnStateChanged;
            OnStateChanged(GameState.activeState);
        }

        private void OnDestroy()
        {
            GameState.onStateChanged -= OnStateChanged;
        }

        private void Update()
        {
            UpdateMainPanel();

            if(state == LoadingScreenState.inActive)
                return;

            switch (state)
            {
                case LoadingScreenState.inActive:
                {
                    break;
                }
                case LoadingScreenState.beforeLoading:
                {
                    Update_BeforeLoading();
                    break;
                }
                case LoadingScreenState.loading:
                {
                    break;
                }
                case LoadingScreenState.afterLoading:
                {
                    state = LoadingScreenState.inActive;
                    break;
                }
            }
            frameCtrl.UpdatePlayers();
        }

        private void UpdateMainPanel()
        {
            // The screen stays visible during any in-game state and during any loading state other
            // than inActive.
            bool isShowAtHardCode = GameState.AnyIngameState() || !(state == LoadingScreenState.inActive);
            if (isShowAtHardCode)
            {
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                    canvasGroup.alpha = 0;
                    tipsShower.ShowNewTip();
                    background.raycastTarget = true;
                }

                if (canvasGroup.alpha < 1)
                {
                    // Fade-in runs at two alpha units per second of unscaled time, capped at 0.1
                    // per frame: at 60 fps about 0.033 per frame, full in roughly half a second.
                    // Even with long frames it never takes fewer than ten frames. Unscaled time
                    // keeps it moving while time scale is zero.
                    float alpha = canvasGroup.alpha + Mathf.Clamp(2f * Time.unscaledDeltaTime, 0, 0.1f);
                    canvasGroup.alpha = Mathf.Clamp01(alpha);
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    // The background stops catching raycasts as soon as the fade-out begins.
                    background.raycastTarget = false;
                    if (canvasGroup.alpha > 0f)
                    {
                        // Fades out at three units per second, capped at 0.15 per frame, so in
                        // about a third of a second, and the object deactivates once alpha reaches
                        // 0.
                        float alpha = canvasGroup.alpha - Mathf.Clamp(3f * Time.unscaledDeltaTime, 0, 0.15f);
                        canvasGroup.alpha = Mathf.Clamp01(alpha);
                    }

                    if (canvasGroup.alpha <= 0f)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        private void Update_BeforeLoading()
        {
            // The loading state begins only after the fade-in is complete.
            if (canvasGroup.alpha < 1) return;

            state = LoadingScreenState.loading;
        }

        private void OnStateChanged(GameState.State state)
        {
            // The new state argument is ignored; every GameState change is treated as a pause
            // request.
            OnPause(true);
        }

        private void OnPause(bool pauseValue)
        {
            // Tutorial and FinisBoard states and any active loading state leave the panel
            // untouched. Otherwise a pause during an in-game state shows the disconnection panel,
            // and pauseValue false hides it.
            if (GameState.activeState == GameState.State.Tutorial || GameState.activeState == GameState.State.FinisBoard)
                return;

            if (state != LoadingScreenState.inActive)
                return;
                
            if (GameState.AnyIngameState() || !pauseValue)
            {
                gameObject.SetActive(true);
                disconectionPanel.gameObject.SetActive(pauseValue);
            }
        }
    }
}
