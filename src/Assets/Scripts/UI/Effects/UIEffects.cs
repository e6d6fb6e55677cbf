using System.Collections;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Effects
{
    /// <summary>
    /// Contains UI effects
    /// </summary>
    public static class UIEffects
    {
        /// <summary>
        /// Scales object to the specified size for the given duration
        /// </summary>
        /// <param name="gameObject">Target object</param>
        /// <param name="endScale">End scale</param>
        /// <param name="scalingDuration">Duration of the effect</param>
        public static IEnumerator ScaleTo(this GameObject gameObject, Vector3 endScale, float scalingDuration)
        {
            // Timing uses real time, so the effect still runs while Time.timeScale is zero or
            // paused.
            var transformComponent = gameObject.transform;
            var startScale = transformComponent.localScale;
            var startTime = Time.realtimeSinceStartup;

            // The loop ends when the duration passes, and the last step can land just past 1,
            // which Vector3.Lerp clamps, so the end scale is reached. With a duration of zero or
            // less the body never runs and the scale stays unchanged.
            while (Time.realtimeSinceStartup < startTime + scalingDuration)
            {
                // Yielding before the first step means the first change shows one frame after the
                // coroutine starts.
                yield return null;
                transformComponent.localScale = Vector3.Lerp(startScale, endScale, (Time.realtimeSinceStartup - startTime) / scalingDuration);
            }
        }

        /// <summary>
        /// Hide image by fading out his alpha channel
        /// </summary>
        /// <param name="image">Target image</param>
        /// <param name="hideDuration">The time in which image will be faded</param>
        /// <param name="callbackOnDone">The action will be invoked when effect was ended</param>
        /// <returns>IEnumerator that could be used for the coroutine method</returns>
        public static IEnumerator Hide(this Graphic image, float hideDuration, System.Action callbackOnDone = null)
        {
            // The fade starts from the current alpha rather than 1, so a fade cut off midway
            // resumes from where it stopped.
            return LerpAlpha(image, image.color.a, 0, hideDuration, callbackOnDone);
        }

        /// <summary>
        /// Show image by fading in his alpha channel
        /// </summary>
        /// <param name="image">Target image</param>
        /// <param name="showDuration">The time in which image will be showed</param>
        /// <param name="callbackOnDone">The action will be invoked when effect was ended</param>
        /// <returns>IEnumerator that could be used for the coroutine method</returns>
        public static IEnumerator Show(this Graphic image, float showDuration, System.Action callbackOnDone = null)
        {
            return LerpAlpha(image, image.color.a, 1, showDuration, callbackOnDone);
        }

        /// <summary>
        /// Fading alpha channel for the image from the start value to the end one
        /// </summary>
        /// <param name="image">Target image</param>
        /// <param name="start">Start opacity</param>
        /// <param name="end">End opacity</param>
        /// <param name="totalDuration">The time in which fading will be executed</param>
        /// <param name="callbackOnDone">The action will be invoked when effect was ended</param>
        /// <returns>IEnumerator that could be used for the coroutine method</returns>
        public static IEnumerator LerpAlpha(this Graphic image, float start, float end, float totalDuration, System.Action callbackOnDone = null)
        {
            // RGB is captured once at the start. A colour change made elsewhere during the fade is
            // overwritten on the next frame.
            var oldColor = image.color;
            var startTime = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < startTime + totalDuration)
            {
                yield return null;
                // The interpolation factor can pass 1 on the final frame, and Mathf.Lerp clamps it
                // to the end alpha.
                var newAlpha = Mathf.Lerp(start, end, (Time.realtimeSinceStartup - startTime) / totalDuration);
                image.color = new Color(oldColor.r, oldColor.g, oldColor.b, newAlpha);
            }

            // The callback runs only after the loop finishes. A coroutine stopped early never
            // invokes it.
            callbackOnDone.SafeInvoke();
        }

        /// <summary>
        /// Fading alpha channel for the CanvasGroup from the start value to the end one
        /// </summary>
        /// <param name="group">Target CanvasGroup</param>
        /// <param name="start">Start opacity</param>
        /// <param name="end">End opacity</param>
        /// <param name="totalDuration">The time in which fading will be executed</param>
        /// <param name="callbackOnDone">The action will be invoked when effect was ended</param>
        /// <returns>IEnumerator that could be used for the coroutine method</returns>
        public static IEnumerator LerpAlpha(this CanvasGroup group, float start, float end, float totalDuration, System.Action callbackOnDone = null)
        {
            var startTime = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < startTime + totalDuration)
            {
                yield return null;
                // Unlike the Graphic overload, this ignores the group's current alpha and jumps to
                // start on the first frame.
                group.alpha = Mathf.Lerp(start, end, (Time.realtimeSinceStartup - startTime) / totalDuration);
            }

            callbackOnDone.SafeInvoke();
        }

        /// <summary>
        /// Changing color of the image from the start color to the end one
        /// </summary>
        /// <param name="image">Target image</param>
        /// <param name="start">Start color</param>
        /// <param name="end">End color</param>
        /// <param name="totalDuration">The time in which color changing will be executed</param>
        /// <returns>IEnumerator that could be used for the coroutine method</returns>
        public static IEnumerator LerpColor(this Graphic image, Color start, Color end, float totalDuration)
        {
            var startTime = Time.realtimeSinceStartup;

            while (Time.realtimeSinceStartup < startTime + totalDuration)
            {
                yield return null;
                // Both colours are fixed at the start, so the alpha is interpolated too, unlike
                // LerpAlpha, which keeps it.
                image.color = Color.Lerp(start, end, (Time.realtimeSinceStartup - startTime) / totalDuration);
            }
        }
    }
}
