/*
 * Shows a captured game frame over a full-screen canvas and fades it out. A caller runs
 * TakeScreenshot as a coroutine, then ShowScreenshot to enable the canvas and show the capture,
 * then StartFade. OnFadeDone then hides the canvas, destroys the capture and invokes the caller's
 * callback once. StopFade cancels the fade without that callback, and the Animator's "Fade" state
 * is played separately by ShowFadeAnimation.
 */
using System;
using System.Collections;
using Assets.Scripts.UI.Effects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.RensaNor.Loading
{
    public class FadeController : MonoBehaviour
    {
        [UsedImplicitly] [SerializeField] private Canvas canvas;
        [UsedImplicitly] [SerializeField] private CanvasGroup canvasGroup;
        [UsedImplicitly] [SerializeField] private RawImage fadeImage;
        [UsedImplicitly] [SerializeField] private Image backgroundImage;
        [UsedImplicitly] [SerializeField] private float fadeTime = 1.0f;

        private Texture2D lastGameScreenTexture;
        [SerializeField] private Animator selfAnimator;

        private Action onFadeDone;
        private Coroutine fadeCoroutine;

        public bool RootCanvasEnabled
        {
            get { return canvas.enabled; }
            // Enabling the canvas also resets the group's alpha to 1, because a finished fade
            // leaves it at 0; disabling keeps the alpha as it is.
            set
            {
                //resets canvas group
                if (value)
                {
                    canvasGroup.alpha = 1;
                }
                canvas.enabled = value;
            }
        }

        public void ShowBackgroundImages(bool show)
        {
            fadeImage.enabled = show;
            backgroundImage.enabled = show;
        }

        public IEnumerator TakeScreenshot(Camera camera)
        {
            // This stops every coroutine on this component first, including a fade started by
            // StartFade.
            StopAllCoroutines();

            // Waiting for the end of the frame lets ReadPixels copy the finished render of the
            // current frame.
            yield return new WaitForEndOfFrame();
            lastGameScreenTexture = new Texture2D(camera.pixelWidth, camera.pixelHeight, TextureFormat.ARGB32, false);
            lastGameScreenTexture.ReadPixels(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), 0, 0);
            lastGameScreenTexture.Apply();
        }

        public bool IsAnimatorPlaying()
        {
            // This reports only whether the Animator component is enabled, not whether a state is
            // still running.
            return selfAnimator.enabled;
        }

        public void StopAnimator()
        {
            selfAnimator.enabled = false;
        }

        public void ShowScreenshot()
        {
            RootCanvasEnabled = true;
            ShowBackgroundImages(true);
            fadeImage.gameObject.SetActive(true);
            fadeImage.texture = lastGameScreenTexture;
        }

        public void ShowFadeAnimation()
        {
            fadeImage.color = Color.white;
            selfAnimator.enabled = true;
            selfAnimator.Play("Fade", -1, 0f);
        }

        public float StartFade([CanBeNull] Action onFullFadeDone = null)
        {
            onFadeDone = onFullFadeDone;
            fadeCoroutine = StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, fadeTime, OnFadeDone));
            return fadeTime;
        }

        public void StopFade()
        {
            onFadeDone = null; //do not invoke callback, because now is disconnect
            if (fadeCoroutine != null)
            {
                StopCoroutine(fadeCoroutine);
            }
        }

        private void OnFadeDone()
        {
            // The canvas is disabled directly rather than through RootCanvasEnabled, so the alpha
            // stays where the fade left it.
            canvas.enabled = false;
            if (lastGameScreenTexture != null)
            {
                Destroy(lastGameScreenTexture);
            }

            onFadeDone?.Invoke();
            onFadeDone = null;
        }
    }
}
