/*
 * Draws a horizontally scrolling experience bar in which each level takes distanceBetweenLevels
 * units of width, with offsetFromEdge of padding on both sides. Initialize sizes the container for
 * maxLevel levels and sets both fill bars to the starting progress. UpdateEarnedProgress is then
 * called repeatedly with a fractional level. It widens the earned bar and, when the whole level
 * changes, starts ScrollToNewLevel so the container slides the new level to
 * levelPositionOnProgressbar after a delay. scrollingOnNewLevel keeps level changes from being
 * recorded while a scroll runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIExperienceBar : MonoBehaviour
  {
    [SerializeField]
    private RectTransform progressContainer;

    [SerializeField]
    private RectTransform progressValue;

    [SerializeField]
    private RectTransform getedProgressValue;

    [SerializeField]
    private float levelPositionOnProgressbar = 100;

    [SerializeField]
    private float delayBeforeSwitchToNewLevel = 3;

    [SerializeField]
    private float switchDuration = 0.5f;

    private float offsetFromEdge;
    private float totalBarWidthWithoutOffsets;
    private float distanceBetweenLevels;
    private bool scrollingOnNewLevel;
    /// <summary>
    /// -1 means no level has been shown yet, so the first UpdateEarnedProgress only records the
    /// level and does not scroll.
    /// </summary>
    private int lastShownLevel = -1;

    public void Initialize(float offsetFromProgressEdge, float distanceBetweenLevelCircles, int startLevel, int startExperience)
    {
      distanceBetweenLevels = distanceBetweenLevelCircles;
      offsetFromEdge = offsetFromProgressEdge;

      totalBarWidthWithoutOffsets = SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel * distanceBetweenLevelCircles;
      progressContainer.sizeDelta = new Vector2(totalBarWidthWithoutOffsets + offsetFromEdge * 2, progressContainer.sizeDelta.y);

      // Progress is the level plus the fraction of the next level's points already earned. For
      // example, level 3 with 400 of 1000 needed points gives 3.4. At or above maxLevel, progress
      // is clamped to maxLevel.
      var targetProgress = startLevel >= SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel ? SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel : ((float)startExperience / SolleTia.BackEnd.PlayFabUserInfoCtrl.LevelPointsToLevel(startLevel + 1) + startLevel);

      SetValueWidth(offsetFromEdge + distanceBetweenLevels * targetProgress);
      UpdateEarnedProgress(targetProgress);
      ShowLevel((int)targetProgress);
    }

    private void SetValueWidth(float width) => progressValue.sizeDelta = new Vector2(width, progressValue.sizeDelta.y);

    private void SetGetedValueWidth(float width) => getedProgressValue.sizeDelta = new Vector2(width, getedProgressValue.sizeDelta.y);

    /// <summary>
    /// Level L is placed at levelPositionOnProgressbar by shifting the container left. For example,
    /// level 2 with distance 1000, position 100 and offset 50 gives x = -2000 + 100 - 50 = -1950.
    /// </summary>
    private void ShowLevel(float level) => progressContainer.anchoredPosition = new Vector2(-level * distanceBetweenLevels + levelPositionOnProgressbar - offsetFromEdge, progressContainer.anchoredPosition.y);

    private IEnumerator ScrollToNewLevel(int start, int end)
    {
      // Realtime waits and unscaledTime keep the scroll moving even when Time.timeScale is zero.
      yield return new WaitForSecondsRealtime(delayBeforeSwitchToNewLevel);

      var startTime = Time.unscaledTime;
      var endTime = startTime + switchDuration;
      var currentTime = Time.unscaledTime;
      scrollingOnNewLevel = true;
      while (currentTime < endTime)
      {
        ShowLevel(Mathf.Lerp(start, end, (currentTime - startTime) / switchDuration));
        currentTime = Time.unscaledTime;
        yield return null;
      }

      scrollingOnNewLevel = false;
    }

    public void UpdateEarnedProgress(float currentLevel)
    {
      SetGetedValueWidth(offsetFromEdge + distanceBetweenLevels * currentLevel);

      // While a scroll runs, level changes are not recorded, so lastShownLevel keeps the old value
      // and the first call after the scroll compares against it.
      if (!scrollingOnNewLevel)
      {
        var level = (int)currentLevel;
        var haveLastLevel = lastShownLevel >= 0;
        var levelChanged = lastShownLevel != level;

        if (levelChanged && haveLastLevel)
          StartCoroutine(ScrollToNewLevel(lastShownLevel, level));

        lastShownLevel = level;
      }
    }
  }
}
