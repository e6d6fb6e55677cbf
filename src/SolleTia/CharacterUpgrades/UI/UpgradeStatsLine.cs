/*
 * Animates one stat's upgrade progress bar and positions the label that shows the next step's
 * gain. SetProgress sets the target fill and, when a next-value label exists, measures the bar.
 * Update, given elapsed time, eases the fill toward the target and moves the label along with it.
 * SetTextValues fills in the current-value and gain texts.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    [Serializable]
    public class UpgradeStatsLine
    {
        [SerializeField, UsedImplicitly, CanBeNull]
        public Image ProgressImage;
        [SerializeField, UsedImplicitly]
        public float Speed;

        private float currentProgress;
        private float destinationProgress;
        private bool isNeedUpdate;

        [UsedImplicitly,CanBeNull] private RectTransform nextValueTextRectTransform;
        [UsedImplicitly, CanBeNull] private Text currentValueText;
        [UsedImplicitly, CanBeNull] private Text nextValueText;

        private float maxImageWidth;
        private float oneStepWidth;
        private float maxClampedWidth;

        /// <summary>
        /// Every write also updates the image's fillAmount.
        /// </summary>
        private float CurrentProgress
        {
            get { return currentProgress; }
            set
            {
                currentProgress = value;
                ProgressImage.fillAmount = currentProgress;
            }
        }

        public void Initialize([NotNull] RectTransform nextValueTextTransform, [NotNull] Text currentText, [CanBeNull] RectTransform upgradeSlidertransform = null)
        {
            currentValueText = currentText;
            nextValueText = nextValueTextTransform?.GetComponent<Text>();
            nextValueTextRectTransform = nextValueTextTransform;
        }

        public void SetProgress(int currentLevel, int maxLevel)
        {
            // One extra level is counted on both sides, so level 2 of 4 targets 3/5 = 0.6 and
            // level 4 of 4 targets 1.
            destinationProgress = Mathf.Clamp01((currentLevel + 1f) / (maxLevel + 1f));

            isNeedUpdate = true;

            if (nextValueTextRectTransform != null)
            {
                var progressSliderTransform = ProgressImage.GetComponent<RectTransform>();

                maxImageWidth = progressSliderTransform.rect.width;
                // For a 300-wide bar and maxLevel 4, the step is 75, the label width 100 and the
                // clamp limit 225.
                oneStepWidth = progressSliderTransform.rect.width / maxLevel;

                nextValueTextRectTransform.sizeDelta = new Vector2(maxImageWidth/ (maxLevel -1), nextValueTextRectTransform.sizeDelta.y);

                maxClampedWidth = maxImageWidth - oneStepWidth;
            }
        }
        
        public void Update(float elapsedTime)
        {
            if(!isNeedUpdate)
                return;

            // Mathf.Lerp clamps its factor to 0..1, so elapsedTime * Speed of 1 or more jumps
            // straight to the target.
            CurrentProgress = Mathf.Lerp(currentProgress, destinationProgress, elapsedTime * Speed);

            if (nextValueTextRectTransform != null)
            {
                // With the numbers above and a progress of 0.6, 75 + 180 = 255 is clamped to 225.
                var width = Mathf.Clamp( oneStepWidth + (maxImageWidth * CurrentProgress), 0, maxClampedWidth);
                nextValueTextRectTransform.anchoredPosition = new Vector2(width, nextValueTextRectTransform.anchoredPosition.y);
            }

            // Mathf.Epsilon is the smallest positive float, so this is true only once the two
            // values are equal; until then updates continue.
            if (Math.Abs(currentProgress - destinationProgress) < Mathf.Epsilon)
            {
                CurrentProgress = destinationProgress;
                isNeedUpdate = false;
            }
        }

        public void SetTextValues(float startValue, float endValue, float currentValue, float nextValue, bool usePercents)
        {
            // Percent mode rounds to whole numbers; otherwise up to three decimals are shown, so
            // 12.4 and 15 give "12.4" and "+2.6".
            if (currentValueText != null)
                currentValueText.text = usePercents ? $"{Mathf.RoundToInt(currentValue)}%" : currentValue.ToString("#0.###");

            if (nextValueText != null)
                nextValueText.text = usePercents ? string.Format("+{0}%", Mathf.RoundToInt(nextValue - currentValue)) : "+" + (nextValue - currentValue).ToString("#0.###");
        }
    }
}
