using System;
using System.Collections;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Effects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.EventText
{
    public partial class UIEventText : MonoBehaviour, IAutoReleasable<UIEventText>
    {
        /***********************************************************************
        SERIALIZABLE PUBLIC FIELDS TOO BE SET BY UNITY EDITOR:
        ------------------------------------------------------
        Text label : text component
        float gravityPower : coefficient for the gravity
        ***********************************************************************/
        [UsedImplicitly, SerializeField]
        private Text label;

        [SerializeField]
        private Outline outline;

        [SerializeField]
        private float gravityPower = 3f;

        /***********************************************************************
        PRIVATE FIELDS:
        ---------------
        RectTransform rectTransform : rectTransform of the log
        Vector2 speed : movement speed
        Vector2 offset : movement offset
        bool useGravity : indicate if gravity is used in text movement
        bool isFadeStarted : indicates if fading has started already
        CanvasPositioningHelper positioningHelper : helper for work with canvas
        Vector2 lastAnchorPosition : last text position
        Vector2 screenPositionOffset : Screen position offset for messages from enemy in battle scene
        float duration : the time in which the message will be visible
        float fadeTime : log fade in/out time
        Coroutine showingCoroutine : co-routine of showing the UI text log
        ***********************************************************************/

        public event Action<UIEventText> OnNeedRelease;

        private RectTransform rectTransform;
        private bool useGravity;
        private bool isFadeStarted;

        private Vector2 speed = new Vector2(0, 1);
        private Vector2 offset = Vector2.zero;
        private CanvasPositioningHelper positioningHelper;
        private Vector2 lastAnchorPosition;
        private Vector2 screenPositionOffset = Vector2.zero;
        private float duration = 2f;
        private float fadeTime = 0.5f;

        private Coroutine showingCoroutine;

        #region UI_INITIALIZE_METHODS

        public void Initialize(Canvas canvas)
        {
            rectTransform = transform as RectTransform;
            positioningHelper = new CanvasPositioningHelper(canvas);
        }

        public void SetupText(UITextSettings textSettings)
        {
            label.fontSize = textSettings.fontSize;
            label.color = textSettings.fontColor;

            speed = new Vector2(textSettings.speed.x, textSettings.speed.y);

            duration = textSettings.duration;
            useGravity = textSettings.useGravity;
            fadeTime = textSettings.fadeTime;
            screenPositionOffset = textSettings.screenPositionOffset;
        }

        public void SetupColor(Color color)
        {
            label.color = color;
        }

        public void SetupOutlineColor(Color color)
        {
            outline.effectColor = color;
        }

        #endregion

        #region MOVEMENT_METHODS

        public void Show(string message, Vector3 position)
        {
            label.text = message;
            offset = Vector2.zero;
            scenePosition = position;
            StopAllCoroutines();
            // The coroutine starts before ResetStartPosition and UpdatePosition, but its body
            // first runs on the next frame, so the initial position is set first.
            showingCoroutine = StartCoroutine(ShowAsync());
            positioningHelper.ResetStartPosition(position);

            // The outline is toggled only at the lowest quality level. At other levels it keeps
            // whatever state it had.
            if (outline != null && QualitySettings.GetQualityLevel() == 0)
            {
                outline.enabled = HasLetters(message);
            }

            UpdatePosition();
        }

        // enables outline if message has any letter, outline is needed because other symbols shouldn't have it
        private static bool HasLetters(string message)
        {
            var result = false;
            for (var index = 0; index < message.Length; index++)
            {
                var i = message[index];
                if (char.IsLetter(i))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        private void UpdatePosition()
        {
            // screenPositionOffset is added every frame, so the text stays shifted while it
            // drifts.
            rectTransform.anchoredPosition = positioningHelper.GetCanvasAnchorPosition(scenePosition) + offset + screenPositionOffset;
        }

        private IEnumerator ShowAsync()
        {
            isFadeStarted = false;
            var currentTime = 0f;

            while (currentTime < duration)
            {
                yield return null;

                // The check runs before time advances. A fadeTime of duration or more starts the
                // fade on the first frame.
                if (currentTime >= duration - fadeTime && !isFadeStarted)
                {
                    // The fade starts from the label's current alpha. A pooled label left at alpha
                    // 0 after a previous fade shows nothing unless its colour is reset, for
                    // example through SetupText or SetupColor.
                    StartCoroutine(label.Hide(fadeTime));
                    isFadeStarted = true;
                }

                currentTime += Time.deltaTime;
                if (useGravity)
                {
                    // Gravity bends the drift into a fall. For example, with gravityPower 3 at 60
                    // fps, speed.y drops by 0.05 each frame.
                    speed += Vector2.down * Time.deltaTime * gravityPower;
                }

                // Speed is added once per frame, not scaled by time, so the drift depends on frame
                // rate.
                offset += speed;

                UpdatePosition();
            }

            Release();
        }

        [UsedImplicitly]
        protected void OnDisable()
        {
            // Disabling mid-show still returns the text to the pool. The check in Release prevents
            // a second release after a normal finish.
            Release();
        }

        private void Release()
        {
            if (showingCoroutine == null)
            {
                return;
            }

            // Clearing the handle before invoking makes Release run once per Show, even if the
            // handler disables this object.
            showingCoroutine = null;
            if (OnNeedRelease != null)
            {
                OnNeedRelease.Invoke(this);
            }
        }

        #endregion
    }
}
