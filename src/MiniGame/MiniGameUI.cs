/*
 * Keeps the minigame buttons and texts in step with the controller. Each start, game-over and
 * reset event shows or hides the play, reset and jump buttons and the game-over text. Update polls
 * the controller's score and rewrites the label only when it differs from the cached value.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    public class MiniGameUI : MonoBehaviour
    {
        private const string ZeroPoints = "0";

        [SerializeField] private MiniGameController miniGameController;
        [SerializeField] private GameObject playButton;
        [SerializeField] private GameObject resetButton;
        [SerializeField] private GameObject jumpButton;
        [SerializeField] private Text scorePointsText;
        [SerializeField] private Text gameOverText;
        /// <summary>
        /// The last score written to the label, compared every frame against the controller's
        /// value.
        /// </summary>
        private int scores = 0;

        [UsedImplicitly]
        private void Awake()
        {
            // Until the first event arrives, only the play button and a zero score are visible.
            scorePointsText.text = ZeroPoints;
            resetButton.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);
            miniGameController.OnStartGame += OnStartGame;
            miniGameController.OnGameOver += OnGameOver;
            miniGameController.OnResetGame += OnResetGame;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            miniGameController.OnStartGame -= OnStartGame;
            miniGameController.OnGameOver -= OnGameOver;
            miniGameController.OnResetGame -= OnResetGame;
        }
        
        [UsedImplicitly]
        private void Update()
        {
            if (scores != miniGameController.Scores)
            {
                scores = miniGameController.Scores;
                scorePointsText.text = scores.ToString();
            }
        }

        private void OnStartGame()
        {
            playButton.gameObject.SetActive(false);
            resetButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(true);
            scorePointsText.text = ZeroPoints;
        }

        private void OnGameOver()
        {
            gameOverText.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(true);
            jumpButton.gameObject.SetActive(false);
            // Example: if the game ends at 42, this becomes 0, so the next Update writes "42"
            // again and the final score stays shown beside the game-over text.
            scores = 0;
        }

        private void OnResetGame()
        {
            playButton.gameObject.SetActive(true);
            resetButton.gameObject.SetActive(false);
            gameOverText.gameObject.SetActive(false);
            jumpButton.gameObject.SetActive(false);
            scorePointsText.text = ZeroPoints;
            // Zeroed together with the label so they agree when the controller's score is back at
            // 0.
            scores = 0;
        }
    }
}
