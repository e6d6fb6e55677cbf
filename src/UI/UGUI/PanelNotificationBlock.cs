/*
 * Base for notification blocks. Subclasses decide the state in ProcessNotificationLogic.
 * ProcessNotificationEvent runs that logic and caches the result, and UpdateAnimators writes the
 * cached value to each animator's "IsNeedToPlay" bool. Call ProcessNotificationEvent first, or the
 * animators receive the previous value, which is false at the start.
 */
using UnityEngine;

namespace UI.UGUI
{
    public abstract class PanelNotificationBlock : MonoBehaviour
    {
        public Animator[] elementsAnimators;
        public GameObject[] notificationsObjects;

        private bool notificationStatus;
        private const string ANIMATION_STATE = "IsNeedToPlay";

        #region public methods

        protected abstract bool ProcessNotificationLogic();

        public virtual bool ProcessNotificationEvent()
        {
            // Cached so UpdateAnimators can apply it later without rerunning the logic.
            notificationStatus = ProcessNotificationLogic();
            return notificationStatus;
        }

        public void UpdateAnimators()
        {
            foreach (var animator in elementsAnimators)
            {
                animator.SetBool(ANIMATION_STATE, notificationStatus);
            }
        }

        #endregion
    }
}
