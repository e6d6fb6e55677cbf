/*
 * Base for mode-specific results panels: Show triggers the panel's Show animation, shows the
 * optional map, and then calls ShowAdditiveInfo, the hook that subclasses override to fill extra
 * widgets.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsBase : MonoBehaviour
    {
        #region Animator fields

        private static int ANIMATOR_SHOW = Animator.StringToHash("Show");

        #endregion

        [SerializeField] private GameResultsMapHandler mapHandler;

        [SerializeField] private bool showOnEnable = true;

        protected virtual void OnEnable()
        {
            // With showOnEnable set, activating the object is enough to present it.
            if (showOnEnable)
            {
                Show();
            }
        }

        public virtual void Show()
        {
            // Needs an Animator on the same object.
            GetComponent<Animator>().SetTrigger(ANIMATOR_SHOW);
            ShowMap();
            ShowAdditiveInfo();
        }

        #region Private methods

        private void ShowMap()
        {
            if (mapHandler != null)
            {
                mapHandler.Show();
            }
        }

        protected virtual void ShowAdditiveInfo()
        {

        }

        #endregion
    }
}
