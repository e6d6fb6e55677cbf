/*
 * Animates a pie chart of two team shares and the empty remainder. AnimateCircles resets all three
 * fills to full and restarts CircleRoutine. That routine first shrinks the team 0 fill from full
 * to its share over half a second of real time, then slides all three slices outward by
 * fillPartsOffcet along each slice's middle angle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    [RequireComponent(typeof(Animator))]
    public class GameResultsCPInfoHandler : MonoBehaviour
    {
        #region Animator parameters

        private static int ANIMATOR_SHOW = Animator.StringToHash("Show");

        #endregion
        
        [SerializeField] private Image emptyFill;
        [SerializeField] private Image T0Fill;
        [SerializeField] private Image T1Fill;

        [SerializeField]
        private float fillPartsOffcet = 6f;
        
        /// <summary>
        /// Team shares as fractions of the whole circle, both initialised to 1.
        /// </summary>
        private float t0Percent = 1f;
        private float t1Percent = 1f;

        public void AnimateCircles()
        {
            Debug.LogError("REMOVEDD");
            emptyFill.fillAmount = 1f;
            T0Fill.fillAmount = 1f;
            T1Fill.fillAmount = 1f;
            // Stopping earlier routines keeps two animations from writing to the same fills.
            StopAllCoroutines();
            StartCoroutine(CircleRoutine());
        }

        private IEnumerator CircleRoutine()
        {
            Debug.LogError("REMOVEDD");
            float timeScaler = 0f;
            T1Fill.fillAmount = t1Percent;

            while (T0Fill.fillAmount != t0Percent || T1Fill.fillAmount != t1Percent)
            {
                yield return null;
                T0Fill.fillAmount = Mathf.Lerp(1f, t0Percent, timeScaler);
                // Adding twice the unscaled delta each frame makes the lerp finish in half a
                // second, whatever the time scale.
                timeScaler = Mathf.Clamp01(timeScaler + Time.unscaledDeltaTime * 2f);
            }
            
            // The empty slice covers what the two shares leave and is rotated to start where the
            // team 1 slice ends; for example, shares of 0.4 and 0.3 give an empty fill of 0.3
            // rotated by 108 degrees.
            emptyFill.fillAmount = 1f - (t0Percent + t1Percent);
            emptyFill.rectTransform.localEulerAngles = new Vector3(0f, 0f, 360f * t1Percent);
     
            Vector3 t0FillPos = new Vector3(fillPartsOffcet, 0, 0);
            // Each offset points at the middle of its slice: with the same shares, team 0 points
            // at -72 degrees, team 1 at 54, and the empty slice at 162.
            t0FillPos = Quaternion.Euler(0f, 0f, -360f * t0Percent / 2) * t0FillPos;
            Vector3 t1FillPos = new Vector3(fillPartsOffcet, 0, 0);
            t1FillPos = Quaternion.Euler(0f, 0f, 360f * t1Percent / 2) * t1FillPos;
            Vector3 emptyFillPos = new Vector3(fillPartsOffcet, 0, 0);
            emptyFillPos = Quaternion.Euler(0f, 0f, 360f * ((1f - (t0Percent + t1Percent)) / 2 + t1Percent)) * emptyFillPos;
            timeScaler = 0f;
            while (timeScaler < 1f)
            {
                timeScaler = Mathf.Clamp01(timeScaler + Time.unscaledDeltaTime * 2f);
                T0Fill.rectTransform.localPosition = t0FillPos * timeScaler;
                T1Fill.rectTransform.localPosition = t1FillPos * timeScaler;
                emptyFill.rectTransform.localPosition = emptyFillPos * timeScaler;
                yield return null;
            }
        }
    }
}
