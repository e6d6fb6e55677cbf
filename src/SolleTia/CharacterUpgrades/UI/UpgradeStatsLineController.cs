/*
 * Shows a characteristic's level progress as a bar with value texts, plus an optional prediction
 * bar one level ahead. Awake wires the current bar to its value texts. SetLine updates both bars
 * and the next-value label, and Update passes the frame time to the bars each frame.
 */
using JetBrains.Annotations;
using UnityEngine.UI;
using UnityEngine;
using UI.UGUI;

namespace SolleTia.CharacterUpgrades.UI
{
    public class UpgradeStatsLineController : MonoBehaviour
    {
        [SerializeField] private RectTransform nextValueTextRectTransform;
        [SerializeField] private UpgradeStatsLine currentLine;
        [SerializeField] private UpgradeStatsLine predictionLine;
        [SerializeField] private bool usePrediction;
        [SerializeField] private bool usePercents = true;
        [SerializeField] private Text currentValueText;
        private Text nextValueText;
        [SerializeField] private Color nextValueCommonColor;
        [SerializeField] private Color nextValueLastColor;

       

        [UsedImplicitly]
        private void Awake()
        {
            currentLine.Initialize(nextValueTextRectTransform, currentValueText, null);
            // The next-value Text is looked up on the same transform handed to the current bar in
            // Awake.
            nextValueText = nextValueTextRectTransform.GetComponent<Text>();

        }

        public void SetLine(float startValue, float endValue, float currentValue, float nextValue, int currentLevel, int maxLevel)
        {
            currentLine.SetProgress(currentLevel, maxLevel);
            currentLine.SetTextValues(startValue, endValue, currentValue, nextValue, usePercents);
            if (nextValueText != null)
            {
                // The last color marks the step into the final level. With maxLevel 4, level 3
                // uses it, and at level 4 the label is hidden.
                nextValueText.color =
                    currentLevel == maxLevel - 1 ? nextValueLastColor : nextValueCommonColor;
                nextValueText.EnableSafe(currentLevel != maxLevel);
            }

            if (usePrediction)
            {
                // The prediction bar shows one level ahead, clamped so it never passes maxLevel.
                int predictedLevel = Mathf.Clamp(currentLevel + 1, 0, maxLevel);
                predictionLine.SetProgress(predictedLevel, maxLevel);
            }
            else
            {
                // Without prediction the second bar's image is switched off, and Update does not
                // drive it either.
                predictionLine.ProgressImage.EnableSafe(false);
            }
        }

        private void Update()
        {
            float deltaTime = Time.deltaTime;
            currentLine.Update(deltaTime);
            if (usePrediction)
            {
                predictionLine.Update(deltaTime);
            }
        }
    }
}
