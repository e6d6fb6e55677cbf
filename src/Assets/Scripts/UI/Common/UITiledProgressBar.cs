/*
 * A variant of UIProgressBar that shows fractions by resizing each image's RectTransform width
 * rather than its fillAmount. Every fraction is mapped through GetCurrentMaxProgressWidth in both
 * directions, so reading a value back returns what was set. A missing changedValue image is
 * tolerated: its setter does nothing and its getter reports the current progress.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UITiledProgressBar : UIProgressBar
    {
        [SerializeField]
        protected float progressWidth;
        [SerializeField]
        protected float spriteWidth;

        protected override void SetProgressValue(float value)
        {
            float progressBarWidth = GetCurrentMaxProgressWidth();
            var progressSizeDelta = progressValue.rectTransform.sizeDelta;
            // With a maximum width of 400, a value of 0.25 sets the width to 100.
            progressSizeDelta.x = value * progressBarWidth;
            progressValue.rectTransform.sizeDelta = progressSizeDelta;
        }

        protected override void SetChangesValue(float value)
        {
            if (changedValue == null)
            {
                return;
            }
            float progressBarWidth = GetCurrentMaxProgressWidth();
            var changesSizeDelta = changedValue.rectTransform.sizeDelta;
            changesSizeDelta.x = value * progressBarWidth;
            changedValue.rectTransform.sizeDelta = changesSizeDelta;
        }

        protected override float GetChangesValue()
        {
            if (changedValue == null)
            {
                // Reporting the progress value makes StartHidding see no gap and end at once.
                return GetProgressValue();
            }
            float progressBarWidth = GetCurrentMaxProgressWidth();
            float ratio = (changedValue.rectTransform.sizeDelta.x / progressBarWidth);
            return ratio;
        }

        protected override float GetProgressValue()
        {
            float progressBarWidth = GetCurrentMaxProgressWidth();
            float ratio = (progressValue.rectTransform.sizeDelta.x / progressBarWidth);
            return ratio;
        }

        private float GetCurrentMaxProgressWidth()
        {
            // The scale of progressValue is used for both images. With progressWidth 200 and a
            // local scale of 0.5, the full width becomes 400, so the bar still spans 200 after
            // scaling.
            float scale = progressValue.rectTransform.localScale.x;
            float actualProgressWidth = progressWidth / scale;
            return actualProgressWidth;
        }
    }
}
