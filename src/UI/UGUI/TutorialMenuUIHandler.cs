/*
 * UIHandler for a tutorial menu that overrides its unlock level and refreshes its locked state on
 * each enable.
 */
using UnityEngine;

namespace UI.UGUI {

  public class TutorialMenuUIHandler : UIHandler {

    public enum TutorialMenuType {
      CapturePointCombatType,
      CapturePointRulesType
    }
    public TutorialMenuType menuType;

    /// <summary>
    /// Both defined menu types return 11, so the inherited unlockLevel applies only to any other
    /// value.
    /// </summary>
    public override int GetUnlockLevel() {
      if (menuType == TutorialMenuType.CapturePointCombatType || menuType == TutorialMenuType.CapturePointRulesType)
        return 11;

      return unlockLevel;
    }

    protected void OnEnable() {
      InitLevelLockedState();
    }
  }
}
