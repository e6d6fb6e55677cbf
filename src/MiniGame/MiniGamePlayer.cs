/*
 * Moves the minigame player sprite vertically. Jump starts a coroutine that adds
 * _gravityCoefficient times jumpSpeed each frame while Update lowers the coefficient, giving an
 * arc that ends back on the ground line. On the controller's game-over event the sprite drops
 * until _minimalYPosition. Start and reset events return it to its start position and turn its
 * animation on. Its horizontal extremes are set once in Awake and read by PlatformsManager for the
 * fall check.
 */
using System.Collections;
using JetBrains.Annotations;
using UI.UGUI.HUD;
using UnityEngine;
using UnityEngine.UI;

namespace MiniGame
{
    [RequireComponent(typeof(RawImage))]
    public partial class MiniGamePlayer : MonoBehaviour
    {
        [SerializeField] private MiniGameController miniGameController;
        [SerializeField] private float gravity;
        [SerializeField] private float jumpSpeed;
        [SerializeField] private float gravityChangeSpeed;

        private float _playerYCoordinate;
        private float _gravityCoefficient;
        /// <summary>
        /// Horizontal span in local units; it never changes, because the player only moves
        /// vertically.
        /// </summary>
        private Point _playerExtremePoints;
        private bool _isFalling;
        private bool _isJumped;
        private Vector3 _playerStartPosition;
        private Vector3 _newChoords;
        private UIRawImageAnimation _animation;
        private float _minimalYPosition = -300f;

        public float LeftExtremePoint => _playerExtremePoints.Left;
        public float RightExtremePoint => _playerExtremePoints.Right;
        public bool IsJumped => _isJumped;

        public void Jump()
        {
            // Only one jump at a time, and none while falling after game over.
            if (!_isJumped && !_isFalling)
            {
                _isJumped = true;
                _gravityCoefficient = gravity;
                StartCoroutine(JumpPlayer());
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            var playerImage = GetComponent<RawImage>();
            _animation = GetComponent<UIRawImageAnimation>();
            _playerExtremePoints.Left = playerImage.transform.localPosition.x;
            _playerExtremePoints.Right = _playerExtremePoints.Left + playerImage.texture.width;
            _playerYCoordinate = transform.localPosition.y;
            _playerStartPosition = transform.localPosition;
            _gravityCoefficient = gravity;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // The animation stays off until a start or reset event reaches ResetPlayer.
            _animation.enabled = false;
        }

        [UsedImplicitly]
        private void Start()
        {
            // Subscribed in Start, after Awake methods have run; both start and reset put the
            // player back.
            miniGameController.OnGameOver += OnGameOver;
            miniGameController.OnResetGame += ResetPlayer;
            miniGameController.OnStartGame += ResetPlayer;
        }
        
        [UsedImplicitly]
        private void OnDestroy()
        {
            miniGameController.OnGameOver -= OnGameOver;
            miniGameController.OnResetGame -= ResetPlayer;
            miniGameController.OnStartGame -= ResetPlayer;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (_isJumped)
            {
                // Example: gravity 1 and gravityChangeSpeed 2 bring the coefficient to 0 after 0.5
                // s (the apex), after which it turns negative and the coroutine moves the sprite
                // down.
                _gravityCoefficient -= Time.deltaTime * gravityChangeSpeed;
            }
            
            if (Input.GetButtonDown("Jump"))
            {
                Jump();            
            }
        }

        private IEnumerator JumpPlayer()
        {
            while (_isJumped)
            {
                transform.localPosition += Vector3.up * _gravityCoefficient * jumpSpeed;
                // Landing clamps y to the ground recorded in Awake and clears _isJumped, so Jump
                // works again.
                if (transform.localPosition.y <= _playerYCoordinate)
                {
                    _newChoords = transform.localPosition;
                    _newChoords.y = _playerYCoordinate;
                    transform.localPosition = _newChoords;
                    _isJumped = false;
                    yield break;
                }
                yield return null;
            }
        }

        private void OnGameOver()
        {
            _isFalling = true;
            StartCoroutine(Falling());
        }

        private IEnumerator Falling()
        {
            // Drops by a fixed gravity times jumpSpeed per frame until y reaches -300 or a reset
            // clears _isFalling.
            while (_isFalling && transform.localPosition.y > _minimalYPosition)
            {
                transform.localPosition += Vector3.down * gravity * jumpSpeed;
                
                yield return null;
            }
        }

        private void ResetPlayer()
        {
            _isJumped = false;
            _isFalling = false;
            _animation.enabled = true;
            StopCoroutine(Falling());
            transform.localPosition = _playerStartPosition;
        }
    }
}
