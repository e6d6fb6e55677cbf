/*
 * Pools and drives the minigame platforms through static state. Static methods reach serialized
 * settings through _instance, the last manager to run Awake. InitializePlatforms builds one
 * platform per block count from minScaleFactor to maxScaleFactor, plus a full-width starting
 * platform. Each is wired to the controller's shown callback and to a stop callback that dequeues
 * from _activePlatforms. StartFirstPlatform and StartNextPlatform enqueue platforms in launch
 * order, and IsPlayerAbovePlatform tests the gap between the two oldest. The remaining helpers
 * change speed, stop and reset the whole pool.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace MiniGame
{
    public class PlatformsManager : MonoBehaviour
    {
        [SerializeField] private GameObject platformPrefab;
        [SerializeField] private MiniGamePlayer player;

        [Header("Platform sizes")]
        [SerializeField, Tooltip("длина одного блока")] private int oneBlockLength = 60; 
        [SerializeField, Tooltip("минимальное количество блоков")] private int minScaleFactor = 3; 
        [SerializeField, Tooltip("максимальное количество блоков")] private int maxScaleFactor = 7;
        
        [Header("Speed and acceleration")]
        [SerializeField] private float platformStartSpeed;
        [SerializeField] private float platformAcceleration;

        [Header("Offsets")]
        [SerializeField, Range(0, 100, order = 1), Tooltip("допустимый заступ за край текущей платформы, %")]
        private int leftFallingOffsetPercent = 100;
        [SerializeField, Range(0, 100, order = 1), Tooltip("допустимый отступ от края при приземлении, %")]
        private int rightFallingOffsetPercent = 10;

        private MovingPlatform startingPlatform;
        private float gameFieldWidth;
        /// <summary>
        /// Walls shared by all platforms in the manager's local space: left is minus the field
        /// width, right is 0.
        /// </summary>
        private static float leftEdgeXCoord;
        private static float rightEdgeXCoord;

        /// <summary>
        /// The size pool; the starting platform is kept separately and is not in it.
        /// </summary>
        private static readonly List<MovingPlatform> _platformsCache = new List<MovingPlatform>();
        /// <summary>
        /// Platforms in launch order; the front is the oldest and is removed when a platform stops.
        /// </summary>
        private static readonly Queue<MovingPlatform> _activePlatforms = new Queue<MovingPlatform>();
        private static Action _onAllPlatformShowed;
        private static Action _onPlatformStopped;
        private static PlatformsManager _instance;
        /// <summary>
        /// Player width in units, which scales both fall offsets.
        /// </summary>
        private static int _playerSpriteWidth;
        private static bool isInitialized;
        private const float PercentsToFloat = .01f;
        
        [UsedImplicitly]
        private void Awake()
        {
            _instance = this;
            // Example: a field rect 600 wide puts the walls at -600 and 0.
            gameFieldWidth = (transform.gameObject.transform as RectTransform).rect.width;
            leftEdgeXCoord = -gameFieldWidth;
            rightEdgeXCoord = 0;
        }

        [UsedImplicitly]
        private void Start()
        {
            // Read in Start, after the player's Awake has set its extremes.
            _playerSpriteWidth = (int)(_instance.player.RightExtremePoint - _instance.player.LeftExtremePoint);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Static lists and the flag are cleared so a later manager rebuilds the pool from
            // scratch.
            foreach (var platform in _platformsCache)
            {
                UnSubscribeFromEvents(platform);
            }

            UnSubscribeFromEvents(_instance.startingPlatform);
            _activePlatforms.Clear();
            _platformsCache.Clear();
            isInitialized = false;
        }
        
        public static void InitializePlatforms(Action onAllPlatformShowed)
        {
            _onAllPlatformShowed = onAllPlatformShowed;
            // Removes the front of the queue whichever platform raised the event, so the queue
            // stays in step only while platforms stop in the order they started.
            _onPlatformStopped = () =>
            {
                _activePlatforms.Dequeue();
            };
            // Example: min 3, max 7 and block 60 give five platforms with widths 180, 240, 300,
            // 360 and 420.
            for (var i = _instance.minScaleFactor; i <= _instance.maxScaleFactor; i++)
            {
                var platform = Instantiate(_instance.platformPrefab);
                var platformScript = platform.GetComponent<MovingPlatform>();
                platformScript.InitializePlatform(_instance.transform, leftEdgeXCoord, rightEdgeXCoord, i * _instance.oneBlockLength, _instance.platformStartSpeed);
                // Must follow InitializePlatform, because the reset offset and extremes use the
                // width set there.
                platformScript.ResetPlatform(false);
                SubscribeOnEvents(platformScript);
                _platformsCache.Add(platformScript);
            }

            // The starting platform spans the whole field and is placed only when
            // StartFirstPlatform or ResetAllPlatforms resets it at x 0.
            InitializeStartingPlatform();

            isInitialized = true;
        }

        public static void StartFirstPlatform()
        {
            _instance.startingPlatform.ResetPlatform(true);
            _instance.startingPlatform.StartMove();
            _activePlatforms.Enqueue(_instance.startingPlatform);
        }
        
        public static void StartNextPlatform()
        {
            // Loops until a random pick is idle; if every cached platform is moving no platform
            // is started.
            if (_platformsCache.TrueForAll(p => p.IsMoved()))
            {
                return;
            }
            
            while (true)
            {
                var platform = _platformsCache[UnityEngine.Random.Range(0, _platformsCache.Count)];
                
                if (platform.IsMoved())
                {
                    continue;
                }
                
                // Reset before it is queued, so its extremes match the spawn point by the time
                // IsPlayerAbovePlatform reads them.
                platform.ResetPlatform(false);
                _activePlatforms.Enqueue(platform);
                platform.StartMove();
                return;
            }
        }

        public static void AcceleratePlatforms()
        {
            // Only pooled platforms speed up; the starting platform keeps its start speed.
            foreach (var platform in _platformsCache)
            {
                platform.Accelerate(_instance.platformAcceleration);
            }
        }

        public static void StopAllPlatfoms()
        {
            // Before InitializePlatforms has run there is nothing to stop, so the call does
            // nothing.
            if (isInitialized)
            {
                foreach (var platform in _platformsCache)
                {
                    platform.StopMove();
                    platform.ResetPlatformSpeed();
                }
                
                _instance.startingPlatform.StopMove();
            }
        }

        public static void ResetAllPlatforms()
        {
            if (isInitialized)
            {
                foreach (var platform in _platformsCache)
                {
                    platform.ResetPlatform(false);
                }

                _instance.startingPlatform.ResetPlatform(true);
                // Emptied so that platforms from the previous run are not counted in the gap
                // check.
                _activePlatforms.Clear();
            }
        }
        
        public static bool IsPlayerAbovePlatform()
        {
            // With fewer than two active platforms there is no gap, so the player counts as safe.
            if (_activePlatforms.Count < 2)
            {
                return true;
            }
            
            using (var platformEnumerator = _activePlatforms.GetEnumerator())
            {
                platformEnumerator.MoveNext();
                var firstPlatform = platformEnumerator.Current;
                platformEnumerator.MoveNext();
                var secondPlatform = platformEnumerator.Current;
                
                // Example: player at 100..140 (width 40), first Right 120, second Left 200,
                // offsets 100% and 10%: leftCollider 80, rightCollider 204, so the player is over
                // the gap.
                var leftCollider = firstPlatform.RightExtremePoint - _playerSpriteWidth * _instance.leftFallingOffsetPercent * PercentsToFloat;
                var rightCollider = secondPlatform.LeftExtremePoint + _playerSpriteWidth * _instance.rightFallingOffsetPercent * PercentsToFloat;
                var isPlayerAbovePlatforms = _instance.player.LeftExtremePoint > leftCollider && _instance.player.RightExtremePoint < rightCollider;
                // A player in mid-jump is never judged to fall.
                if (!_instance.player.IsJumped && isPlayerAbovePlatforms)
                {
                    return false;
                }
            }
            
            return true;
        }

        private static void InitializeStartingPlatform()
        {
            var platform = Instantiate(_instance.platformPrefab);
            _instance.startingPlatform = platform.GetComponent<MovingPlatform>();
            _instance.startingPlatform.InitializePlatform(_instance.transform, leftEdgeXCoord, rightEdgeXCoord, _instance.gameFieldWidth, _instance.platformStartSpeed);
            SubscribeOnEvents(_instance.startingPlatform);
        }

        /// <summary>
        /// Every platform gets the same two delegates, so UnSubscribeFromEvents removes exactly
        /// them.
        /// </summary>
        private static void SubscribeOnEvents(MovingPlatform platform)
        {
            platform.OnAllPlatformShowed += _onAllPlatformShowed;
            platform.OnPlatformStopped += _onPlatformStopped;
        }

        private static void UnSubscribeFromEvents(MovingPlatform platform)
        {
            platform.OnAllPlatformShowed -= _onAllPlatformShowed;
            platform.OnPlatformStopped -= _onPlatformStopped;
        }
    }
}
