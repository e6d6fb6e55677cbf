/*
 * Connects the earned-experience animation to the experience bar and the unlockable-items strip.
 * Initialize passes the same edge offset and level spacing to both views so they line up, and
 * creates the new-level panel under newLevelCtrlRoot for the experience controller. While the
 * controller reports IsCalculating, Update opens each newly reached level in the items strip and
 * feeds the fractional level to the bar.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UIFinishBoardProgressLine : MonoBehaviour
  {
    [SerializeField]
    private float offsetFromEdges = 50;

    [SerializeField]
    private float distanceBetweenLevels = 1000;

    [SerializeField]
    protected GameObject newLevelCtrlRoot;

    [SerializeField]
    private UIFinishBoardEarnedExperienceController earnedExperienceController;

    [SerializeField]
    private UIUnlockableItemsController unlockableItemsController;

    [SerializeField]
    private UIExperienceBar experienceBar;

    [SerializeField]
    private UINewLevelItems newLevelItems;

    [SerializeField]
    private bool reinitializeDebug;

    private int prevDisplayedLevel;

    public void Initialize(int startLevel, int startExperience)
    {
      earnedExperienceController.SetStartParams(startLevel, startExperience);
      unlockableItemsController.Initialize(offsetFromEdges, distanceBetweenLevels, startLevel);
      experienceBar.Initialize(offsetFromEdges, distanceBetweenLevels, startLevel, startExperience);
      // Remembered so that Update opens a level only when the displayed whole level first changes.
      prevDisplayedLevel = Mathf.FloorToInt(earnedExperienceController.CurrentDisplayedLevel);

      var newLevelPanel = Instantiate(newLevelItems, newLevelCtrlRoot.transform, false);
      earnedExperienceController.newLevelPanel = newLevelPanel;
      // The panel starts hidden; the experience controller activates it when a level is crossed.
      newLevelPanel.gameObject.SetActive(false);
    }

    void Update()
    {
      // Inspector switch that reruns setup at level 3 with 4000 points and then clears itself.
      if (reinitializeDebug)
      {
        earnedExperienceController.SetStartParams(3, 4000);
        experienceBar.Initialize(offsetFromEdges, distanceBetweenLevels, 3, 4000);
        reinitializeDebug = false;
      }

      if (earnedExperienceController.IsCalculating)
      {
        var level = Mathf.FloorToInt(earnedExperienceController.CurrentDisplayedLevel);
        if (level != prevDisplayedLevel)
        {
          unlockableItemsController.OpenLevel(level);
          prevDisplayedLevel = level;
        }
        experienceBar.UpdateEarnedProgress(earnedExperienceController.CurrentDisplayedLevel);
      }
    }
  }
}
