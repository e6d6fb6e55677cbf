/*
 * Full-screen loading overlay that persists across scene loads. It loads a prefab for the last
 * scene type and shows a fill bar and percentage from ScenesManager progress. It then counts down
 * a wait and finally reveals a leave button that returns to the menu.
 */
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Patterns;
using Core;
using static Core.Client;
using Core.Shared.GameLogic;
using Core.ScenesLoading;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.Matching;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UILoadingBase : SingletonMonobehaviour<UILoadingBase>
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private Image loadingValue;
        [SerializeField]
        private Text loadingProgressValue;
        [SerializeField]
        private GameObject loadingGroup;

        [SerializeField]
        private Text waitingLabel;
        [SerializeField]
        private Text waitingTimer;
        [SerializeField]
        private GameObject leaveButton;
        [SerializeField]
        private float waitUntilLeaveButtonEnabled = 30f;
        private bool isWaitingBegin;
        private float waitingTime;

        protected override void Awake()
        {
            // During background loading Awake returns before base.Awake, so none of the setup
            // below runs, including the singleton base setup and DontDestroyOnLoad.
            if (ScenesManager.BackroundLoading)
            {
                return;
            }

            if (PhotonMatchType.isWaterDefence)
            {
                // Water defence matches wait twice as long before the leave button appears, e.g.
                // the default 30 becomes 60 seconds.
                waitUntilLeaveButtonEnabled *= 2;
            }
            

            
            base.Awake();

            SetWaitingLabelsState(false);
            loadingGroup.SetActive(true);
            leaveButton.SetActive(false);
            Core.ScenesLoading.SceneType sceneType = Core.Client.ScenesManager.GetLastSceneType();
            LoadContent(sceneType);
            DontDestroyOnLoad(gameObject);
        }

        public void HideAndDestroy()
        {
            // Fades the canvas group from 1 to 0 over half a second and destroys the object only
            // once the fade completes.
            StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, 0.5f, () => Destroy(gameObject)));
        }

        private void LoadContent(SceneType sceneType)
        {
            // The resource path appends the scene type's name to Panels/LoadingScreen; a missing
            // prefab is logged and the overlay stays without content.
            GameObject content = Resources.Load<GameObject>(string.Format("Panels/LoadingScreen{0}", sceneType));
            if (content == null)
            {
                Core.Debug.LogError("Dont find loading screen for scene type " + sceneType);
                return;
            }

            Instantiate(content, transform, false);
        }

        private void Update()
        {
            loadingValue.fillAmount = ScenesManager.GetLoadingProgress();
            // Truncation turns 0.999 into 99, so the waiting phase starts only when progress
            // reaches exactly 1.
            int tmpLoadingValue = (int)(ScenesManager.GetLoadingProgress() * 100);
            loadingProgressValue.text = tmpLoadingValue.ToString();
            if (tmpLoadingValue < 100)
            {
                return;
            }

            // The first frame at 100 percent only swaps the progress group for the waiting labels;
            // the countdown starts accumulating on the next frame.
            if (!isWaitingBegin)
            {
                loadingGroup.SetActive(false);
                SetWaitingLabelsState(true);
                isWaitingBegin = true;
                return;
            }
            waitingTime += Time.deltaTime;

            float time = waitUntilLeaveButtonEnabled - waitingTime;
            // Truncating the remaining time makes the timer read 0 with under a second left: 30
            // minus 29.2 elapsed gives 0.8, shown as 0, which already reveals the button.
            int timeToShow = (int)Mathf.Clamp(time, 0, waitUntilLeaveButtonEnabled);
            waitingTimer.text = timeToShow.ToString();
            if (timeToShow <= 0)
            {
                SetWaitingLabelsState(false);
                leaveButton.SetActive(true);
                // Disabling the component stops Update, so the button stays shown and the timer no
                // longer changes.
                enabled = false;
            }
        }

        private void SetWaitingLabelsState(bool state)
        {
            waitingTimer.gameObject.SetActive(state);
            waitingLabel.gameObject.SetActive(state);
        }

        [UsedImplicitly]
        public void ExitInMenu()
        {
            ScenesManager.ExitToMenu();
        }
    }
}
