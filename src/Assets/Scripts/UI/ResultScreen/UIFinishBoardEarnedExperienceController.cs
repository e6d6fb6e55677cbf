/*
 * Animates the player's level progress from a starting value up to the backend's current level and
 * points, and shows the points within the level as text. SetStartParams seeds both start and
 * target. Each Update compares the target with CurrentLevel and CurrentLevelPoints and restarts
 * the interpolation when they differ. It then lerps CurrentDisplayedLevel over
 * showEarnedExperienceTime of unscaled time. When the displayed value crosses a whole level, it
 * pauses and opens newLevelPanel after a delay, and NewLevelOkButtonPress resumes it. LateUpdate
 * publishes IsCalculating for callers that follow the animation.
 */
using System.Collections;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIFinishBoardEarnedExperienceController : MonoBehaviour
  {
    public float CurrentDisplayedLevel { get; private set; }
    /// <summary>
    /// When set from outside, showingTime stops advancing, although the label is still recomputed
    /// each frame.
    /// </summary>
    public bool externalPause;

    [SerializeField]   
    private Text experienceLabel;
    [SerializeField]
    public UINewLevelItems newLevelPanel;

    [SerializeField]
    private float showEarnedExperienceTime = 2.0f;

    private bool _paused = false;

    public bool IsCalculating { get; private set; }

    public bool IsPaused => _paused || externalPause;

    private float currentExperience;

    private float showingTime;

    private int startLevel;
    private int startExperience;

    private int tagetLevel;
    private int targetExperience;

    private int previousDisplayedLevel = -1;

    [SerializeField]
    private int debugTagetLevel;

    [SerializeField]
    private int debugTargetExperience;

    [SerializeField]
    private bool debug;

    private float targetProgress;
    private float startProgress;

    /// <summary>
    /// With debug set, the inspector values replace the backend level and points, so the animation
    /// can be driven by hand.
    /// </summary>
    private int CurrentLevel
    {
      get { return debug ? debugTagetLevel : SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel; }
    }

    private int CurrentLevelPoints
    {
      get { return debug ? debugTargetExperience : SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevelPoints; }
    }

    // Initial values before showing earned amount
    public void SetStartParams(int level, int experience)
    {
      startLevel = tagetLevel = level;
      startExperience = targetExperience = experience;
      CurrentDisplayedLevel = level;
    }

    void Update()
    {
      // A change in backend values turns the old target into the new start, so a later grant
      // continues from where the previous animation was aiming instead of jumping back.
      if (tagetLevel != CurrentLevel || targetExperience != CurrentLevelPoints)
      {
        startExperience = targetExperience;
        startLevel = tagetLevel;
        tagetLevel = CurrentLevel;
        targetExperience = CurrentLevelPoints;
        showingTime = 0;

        startProgress = ((float)startExperience / SolleTia.BackEnd.PlayFabUserInfoCtrl.LevelPointsToLevel(startLevel + 1) + startLevel);
        targetProgress = ((float)targetExperience / SolleTia.BackEnd.PlayFabUserInfoCtrl.LevelPointsToLevel(tagetLevel + 1) + tagetLevel);
      }

      // At or above maxLevel, the label is hidden and nothing else is updated.
      if (startLevel >= SolleTia.BackEnd.PlayFabUserInfoCtrl.maxLevel)
      {
        experienceLabel.enabled = false;
        return;
      }

      if (_paused) { return; }

      // showingTime / showEarnedExperienceTime passes 1 once the time is up, and Mathf.Lerp clamps
      // it, so the value settles on targetProgress.
      CurrentDisplayedLevel = Mathf.Lerp(startProgress, targetProgress, showingTime / showEarnedExperienceTime);

      var playerLevel = Mathf.FloorToInt(CurrentDisplayedLevel);
      var maxWidthForLevel = SolleTia.BackEnd.PlayFabUserInfoCtrl.LevelPointsToLevel(playerLevel + 1);

      // Crossing into a new whole level snaps the value down to that level (for example, 4.02
      // becomes 4) and pauses until NewLevelOkButtonPress. A previousDisplayedLevel of -1 keeps
      // the first frame from counting as a crossing.
      if (previousDisplayedLevel >= 0 && previousDisplayedLevel != (int)CurrentDisplayedLevel) 
      {
          CurrentDisplayedLevel = (int)CurrentDisplayedLevel;

          ShowNewLevelPanelWithDelay(1.5f);
      }

      // The points shown are the fractional part times the next level's requirement. For example,
      // 3.4 with 1000 points needed shows "400 / 1000".
      var experience = (int)(maxWidthForLevel * (CurrentDisplayedLevel - playerLevel));
      experienceLabel.text = experience + " / " + maxWidthForLevel;

      if (!externalPause)
      {
        showingTime += Time.unscaledDeltaTime;
      }

      previousDisplayedLevel = (int)CurrentDisplayedLevel;
    }

    private void ShowNewLevelPanelWithDelay(float delay)
    {
      _paused = true;
      StartCoroutine(ShowNewLevelPanelWithDelayCoroutine(delay));
    }

    private IEnumerator ShowNewLevelPanelWithDelayCoroutine(float delay)
    {
      yield return new WaitForSecondsRealtime(delay);
      newLevelPanel.gameObject.SetActive(true);
      newLevelPanel.StartAnimation();
    }

    public void NewLevelOkButtonPress()
    {
      newLevelPanel.StopAnimation();
      _paused = false;
    }

    void LateUpdate()
    {
      // Mathf.Epsilon is the smallest positive float, so any remaining gap counts as still
      // calculating.
      if (targetProgress - CurrentDisplayedLevel > Mathf.Epsilon)
        IsCalculating = true;
      else
        IsCalculating = false;
    }
  }
}
