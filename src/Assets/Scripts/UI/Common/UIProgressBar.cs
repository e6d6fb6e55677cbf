/*
 * Draws a two-layer bar. progressValue shows the current fraction at once, while changedValue
 * trails behind at the previous value. A non-forced SetValue starts a timer, and once
 * changesHiddingDelay seconds have passed, Update starts the StartHidding coroutine, which lowers
 * the trailing layer toward the current value. Subclasses change how fractions map onto the images
 * by overriding the four get/set methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

namespace Assets.Scripts.UI.Common
{
    public class UIProgressBar : MonoBehaviour
    {
        [SerializeField] protected Image progressValue;
        [SerializeField] protected Image changedValue;
        [Tooltip("Time on hidding full progress bar")] [SerializeField] private float changesHiddingSpeed;
        [SerializeField] private float changesHiddingDelay;
    
        private Coroutine hiddingChangeValue;
        /// <summary>
        /// Also reset to -1 by StartHidding and OnEnable.
        /// </summary>
        private float changesStartTime = -1; // -1 equals there are no changes

        public virtual void SetValue(float currentValue, float maxValue, bool force = false)
        {
            // Fraction of the full bar, e.g. 30 of 120 gives 0.25.
            float currentValuePercent = currentValue / maxValue;
            if (force)
            {
                SetChangesValue(currentValuePercent);
            }
            else if (changesStartTime < 0 && changedValue != null)
            {
                changesStartTime = Time.time;
            }

            bool isDiffValue = Math.Abs(GetProgressValue() - currentValuePercent) > Mathf.Epsilon;
            if (isDiffValue)
            {
                SetProgressValue(currentValuePercent);
            }
        }

        #region Unity methods
        protected void OnEnable()
        {
            // A coroutine stops when the object is disabled, but this field would stay set and
            // block Update from starting a new drain. So the field is cleared here and the
            // trailing layer is snapped to the current value.
            if (hiddingChangeValue != null)
            {
                StopCoroutine(hiddingChangeValue);
                hiddingChangeValue = null;
            }

            changesStartTime = -1;
            SetChangesValue(GetProgressValue());
        }

        protected virtual void SetProgressValue(float value)
        {
            progressValue.fillAmount = value;
        }

        protected virtual void SetChangesValue(float value)
        {
            changedValue.fillAmount = value;
        }

        protected virtual float GetProgressValue()
        {
            return progressValue.fillAmount;
        }
        
        protected virtual float GetChangesValue()
        {
            return changedValue.fillAmount;
        }

        protected virtual void Update()
        {
            if (hiddingChangeValue == null && changesStartTime > 0 && Time.time - changesStartTime > changesHiddingDelay)
            {
                hiddingChangeValue = StartCoroutine(StartHidding());
            }
        }

        #endregion

        public void SetColor(Color color)
        {
            progressValue.color = color;
        }

        public IEnumerator StartHidding()
        {
            changesStartTime = -1;
            // changesHiddingSpeed is the number of seconds needed to drain a full bar. With 2, the
            // trailing layer drops 0.5 per second, so a gap from 0.9 to 0.4 closes in one second.
            float hiddingPerSec = 1 / changesHiddingSpeed;
            while (Math.Abs(GetProgressValue() - GetChangesValue()) > Mathf.Epsilon)
            {
                yield return null;
                float hideValueForDeltaTime = hiddingPerSec * Time.deltaTime;
                // Max keeps the trailing layer from dropping below the current value. If the
                // current value is above it, the layer jumps up to match in one step.
                SetChangesValue(Mathf.Max(GetChangesValue() - hideValueForDeltaTime, GetProgressValue()));
            }
            hiddingChangeValue = null;
        }
    }
}
