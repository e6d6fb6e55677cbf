/*
 * Runs a minigame loop in which the player must not fall into gaps between moving platforms.
 * StartGame launches the starting platform through the static PlatformsManager and a coroutine
 * that adds points. Update alternates between two states. In HoleMoved it waits out a gap and then
 * starts the next platform. In PlatformMoved it waits for StartHole, the callback a platform fires
 * once fully shown. In both states it checks for a fall and ends the game. The player and UI
 * follow the three events.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace MiniGame
{
    public class MiniGameController : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f), Tooltip("Значение регулирует расстояние между платформами")]
        private float maxHoleProgress = .4f;
        [SerializeField, Tooltip("Через какое количество очков платформы ускоряются")]
        private int accelerationChangeWithScores;
        [SerializeField, Tooltip("Время начисления следующего очка")]
        private float scoresChangeSeconds = .3f;
        
        /// <summary>
        /// Seconds since the current gap began, added from Time.deltaTime, so maxHoleProgress is
        /// read as seconds: .4 gives about 24 frames at 60 fps.
        /// </summary>
        private float _currentHoleProgress;
        private MiniGameState _state;
        private IEnumerator _scorePointsCounter;
        private int _scores;

        public event Action OnStartGame;
        public event Action OnGameOver;
        public event Action OnResetGame;
        
        public int Scores => _scores;

        public void StartGame()
        {
            PlatformsManager.StopAllPlatfoms();
            PlatformsManager.StartFirstPlatform();
            _state = MiniGameState.PlatformMoved;
            OnStartGame.SafeInvoke();
            _scorePointsCounter = ScorePointsCounter();
            StartCoroutine(_scorePointsCounter);
        }

        public void ResetGame()
        {
            ResetGameState();
            StartGame();
        }
        
        [UsedImplicitly]
        private void Start()
        {
            // Registers StartHole as the shown callback for every platform; PlatformsManager's
            // stop and reset calls do nothing until this has run.
            PlatformsManager.InitializePlatforms(StartHole);
            ResetGameState();
        }
        
        [UsedImplicitly]
        private void Update()
        {
            switch (_state)
            {
                case MiniGameState.HoleMoved:
                    CheckHoleEnd();
                    break;
                case MiniGameState.PlatformMoved:
                    break;
                // Returning skips CheckFinishGame, so no fall check happens after the game ends.
                case MiniGameState.GameOver:
                    return;
            }

            CheckFinishGame();
        }
        
        [UsedImplicitly]
        private void OnEnable()
        {
            ResetGameState();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ResetGameState();
            // OnEnable only resets and leaves _state alone, so the loop stays idle after
            // re-enabling until StartGame.
            _state = MiniGameState.GameOver;
        }

        private void ResetGameState()
        {
            PlatformsManager.StopAllPlatfoms();
            PlatformsManager.ResetAllPlatforms();
            _scores = 0;
            _currentHoleProgress = 0;
            OnResetGame.SafeInvoke();
        }

        private void GameOver()
        {
            PlatformsManager.StopAllPlatfoms();
            _state = MiniGameState.GameOver;
            if (_scorePointsCounter != null)
            {
                StopCoroutine(_scorePointsCounter);
            }
            OnGameOver.SafeInvoke();
        }

        private void CheckHoleEnd()
        {
            _currentHoleProgress += Time.deltaTime;
            if (_currentHoleProgress >= maxHoleProgress)
            {
                _currentHoleProgress = 0;
                StartPlatform();
            }
        }
        
        private void StartHole()
        {
            // A shown callback that arrives after game over, or while a gap is already timing, is
            // ignored and does not restart the gap timer.
            if (_state != MiniGameState.GameOver && _state != MiniGameState.HoleMoved)
            {
                _currentHoleProgress = 0;
                _state = MiniGameState.HoleMoved;
            }
        }

        private void StartPlatform()
        {
            PlatformsManager.StartNextPlatform();
            _state = MiniGameState.PlatformMoved;
        }
        
        private void CheckFinishGame()
        {
            if (PlatformsManager.IsPlayerAbovePlatform())
            {
                return;
            }

            GameOver();
        }

        private IEnumerator ScorePointsCounter()
        {
            // GameOver also stops this coroutine directly; the loop condition is only rechecked
            // after each wait.
            while (_state != MiniGameState.GameOver)
            {
                _scores++;

                // Example: with accelerationChangeWithScores 10 and scoresChangeSeconds .3,
                // platforms speed up at scores 10, 20 and so on, roughly every 3 seconds.
                if (_scores % accelerationChangeWithScores == 0)
                {
                    PlatformsManager.AcceleratePlatforms();
                }
                
                yield return new WaitForSeconds(scoresChangeSeconds);
            }
        }
    }
}
