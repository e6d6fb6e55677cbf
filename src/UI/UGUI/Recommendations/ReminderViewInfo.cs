/*
 * Plain holder for a reminder's target point and flags; the parameterless constructor leaves all
 * fields at their defaults.
 */
namespace UI.UGUI.Recommendations {
    using UnityEngine;

    public class ReminderViewInfo {
        public bool HasReminderPosition;
        public Vector2 TargetScreenPoint;
        public bool Showed;

        public ReminderViewInfo() {}

        public ReminderViewInfo(Vector2 targetScreenPoint) {
            Showed = false;
            HasReminderPosition = true;
            TargetScreenPoint = targetScreenPoint;
        }
    }
}
