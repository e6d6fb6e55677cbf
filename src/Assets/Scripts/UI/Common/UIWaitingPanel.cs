/*
 * Overlay shown while waiting, optionally in disconnect mode. Show resets the elapsed time and
 * draws the first text. Update then adds the frame time, cycles through 0 to 4 trailing dots once
 * per second, rewrites the message with a countdown each time the dot count changes, and shows a
 * leave button after 30 seconds. The panel hides itself when the game reaches the finish board,
 * and the leave button returns to the menu.
 */
using Core.LoadTestBots;
using JetBrains.Annotations;
using System.Text;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Common
{
    public class UIWaitingPanel : MonoBehaviour
    {
        private const string DISCONNECT_LOCALIZATION_KEY = "ingame_disconnection_message_waiting_reconnect";

        private const float MaxTimeToLeave = 30f;

        [SerializeField] private Text waitingTimerLabel;
        [SerializeField] private Text disconnectLabel;
        [SerializeField] private Text reconnectionInfoText;
        [SerializeField] private GameObject label;
        [SerializeField] private GameObject leaveButton;

        private float startTime;
        private float currentTime;

        private int savedDotsCount;
        private StringBuilder stringBuilder = new StringBuilder(20);

        public void Show(bool isDiconnect = false)
        {
            disconnectLabel.gameObject.SetActive(isDiconnect);
            reconnectionInfoText.gameObject.SetActive(isDiconnect);

            gameObject.SetActive(true);
            leaveButton.SetActive(false);

            startTime = Time.unscaledTime;
            currentTime = 0;

            UpdateNotification(0);
            // Calling Update directly applies the finish-board check and the leave button state in
            // the same frame the panel opens.
            Update();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (GameState.IsFinishBoardState())
            {
                gameObject.SetActive(false);
                return;
            }

            // Uses scaled Time.deltaTime, so the timer follows the game's time scale.
            currentTime += Time.deltaTime;

            // Adds one dot per whole second and wraps after four: at 7.3 seconds, (5 + 7) % 5
            // gives 2.
            var dotsCount = (5 + (int)currentTime) % 5;

            if (savedDotsCount != dotsCount)
            {
                savedDotsCount = dotsCount;
                // The dot count changes once a second, so the countdown text is rebuilt only then.
                UpdateNotification(dotsCount);
            }

            if (!leaveButton.activeSelf && currentTime >= MaxTimeToLeave)
            {
                leaveButton.SetActive(true);
                
                if (LoadTestBotsHandler.IsLoadTestBot)
                {
                    // For load test bots the button's click listeners are invoked at once, so they
                    // leave without input.
                    leaveButton.GetComponent<Button>().onClick.Invoke();
                }
            }
        }

        private void UpdateNotification(int dotsCount)
        {
            stringBuilder.Clear();

            stringBuilder.Append(Localization.Get(DISCONNECT_LOCALIZATION_KEY));

            // Whole seconds left, truncated: at 7.3 seconds it is 22. Once 30 seconds have passed,
            // the number is left out.
            var timeToShown = (int)(MaxTimeToLeave - currentTime);

            if (timeToShown > 0)
            {
                stringBuilder.Append(string.Format(" ({0}) ", timeToShown));
            }

            stringBuilder.Append('.', dotsCount);

            reconnectionInfoText.text = stringBuilder.ToString();
        }

        [UsedImplicitly]
        public void OnLeaveBtn()
        {
            Core.Client.ScenesManager.ExitToMenu();
        }
    }
}
