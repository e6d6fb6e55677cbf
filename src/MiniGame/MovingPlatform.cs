/*
 * Moves one platform leftward across the minigame field. InitializePlatform sets the wall
 * coordinates, width and speed, and ResetPlatform puts the platform back at its spawn point.
 * StartMove sets Started. Update then slides the platform each frame, moving its Left and Right
 * extremes by the same step. Once x drops below the right wall it passes through AllShowed,
 * raising OnAllPlatformShowed once, then keeps moving as Moved. Once x drops below the left wall
 * it stops and raises OnPlatformStopped.
 */
using System;
using Assets.Scripts.UI.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    [RequireComponent(typeof(Image))]
    public class MovingPlatform : MonoBehaviour
    {
        /// <summary>
        /// Right equals the transform x at reset and Left is Right minus realWidth; both shift by
        /// the same amount, so they stay realWidth apart.
        /// </summary>
        [SerializeField] private Point _platformExtremePoints;

        private float realWidth;
        private float platformStartSpeed;
        private float platformCurrentSpeed;
        private float leftExtremeCoordinate;
        private float rightExtremeCoordinate;
        private PlatformState _state;
        private Image _sprite;

        public event Action OnAllPlatformShowed;
        public event Action OnPlatformStopped;
        
        public float LeftExtremePoint => _platformExtremePoints.Left;
        public float RightExtremePoint => _platformExtremePoints.Right;

        public bool IsMoved()
        {
            return _state != PlatformState.Stopped;
        }
        
        public void InitializePlatform(Transform parent, float leftWallCoord, float rightWallCoord, float realWidth, float platformSpeed)
        {
            transform.parent = parent;
            leftExtremeCoordinate = leftWallCoord;
            rightExtremeCoordinate = rightWallCoord;
            platformStartSpeed = platformCurrentSpeed = platformSpeed;
            this.realWidth = realWidth;
            _sprite.rectTransform.sizeDelta = new Vector2(realWidth, _sprite.rectTransform.sizeDelta.y);
            _state = PlatformState.Stopped;
        }

        public void ResetPlatform(bool isStartingPlatform)
        {
            _state = PlatformState.Stopped;
            transform.localPosition = Vector3.zero;
            // Spawn point is 50 units up from the parent origin. Other platforms also start
            // shifted right by their own width: a 180-wide one starts at x 180 with extremes 0 and
            // 180.
            transform.localPosition += Vector3.up * 50;
            transform.localScale = Vector3.one;
            if (!isStartingPlatform)
            {
                transform.localPosition += Vector3.right * realWidth;
            }
            
            InitializeExtremePoints();
        }

        public void ResetPlatformSpeed()
        {
            platformCurrentSpeed = platformStartSpeed;
        }

        public void StartMove()
        {
            _state = PlatformState.Started;
        }

        public void StopMove()
        {
            _state = PlatformState.Stopped;
        }

        public void Accelerate(float value)
        {
            // Speed-ups add up until ResetPlatformSpeed restores the speed given to
            // InitializePlatform.
            platformCurrentSpeed += value;
        }
        
        [UsedImplicitly]
        private void Awake()
        {
            _sprite = GetComponent<Image>();
            _state = PlatformState.Stopped;
        }

        [UsedImplicitly]
        private void Update()
        {
            switch (_state)
            {
                case PlatformState.Started:
                    MovePlatform();
                    break;
                // This state lasts one frame, so the shown event fires once per pass across the
                // field.
                case PlatformState.AllShowed:
                    OnAllPlatformShowed.SafeInvoke();
                    _state = PlatformState.Moved;
                    break;
                case PlatformState.Moved:
                    MoveNext();
                    break;
            }
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // Disabling halts movement; it resumes only after another StartMove.
            _state = PlatformState.Stopped;
        }
        
        private void MovePlatform()
        {
            // With the right wall at 0, the first frame whose x is below 0 marks the platform as
            // fully shown.
            if (transform.localPosition.x < rightExtremeCoordinate)
            {
                _state = PlatformState.AllShowed;
            }
            MoveNext();
        }

        private void MoveNext()
        {
            // Example: a 600-wide field puts the left wall at -600, and the stop event fires on
            // the first frame with x below it; the step below still runs on that frame.
            if (transform.localPosition.x < leftExtremeCoordinate)
            {
                _state = PlatformState.Stopped;
                OnPlatformStopped.SafeInvoke();
            }

            // Speed is in units per second, scaled by deltaTime.
            var value = platformCurrentSpeed * Time.deltaTime;
            transform.localPosition += Vector3.left * value;
            ChangeExtremePointsPositions(value);
        }

        private void InitializeExtremePoints()
        {
            _platformExtremePoints.Right = transform.localPosition.x;
            _platformExtremePoints.Left = _platformExtremePoints.Right - realWidth;
        }

        private void ChangeExtremePointsPositions(float x)
        {
            _platformExtremePoints.Left -= x;
            _platformExtremePoints.Right -= x;
        }
    }
}
