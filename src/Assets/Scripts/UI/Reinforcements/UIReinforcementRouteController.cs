/*
 * Shows and hides the panel of route buttons, and exposes those buttons so a reinforcement id can
 * be set on them.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using UnityEngine;

    public class UIReinforcementRouteController : MonoBehaviour
    {
        [SerializeField]
        private GameObject content;

        [SerializeField]
        private UISpawnReinforcementButton[] reinforcementButtons;

        public UISpawnReinforcementButton[] ReinforcementsButtons
        {
            get
            {
                return reinforcementButtons;
            }
        }

        /// <summary>
        /// Tracks only what this class last set. It starts false whatever the content's state in
        /// the scene, so the first ChangeStatus always shows the panel.
        /// </summary>
        private bool IsShown { get; set; }

        public void Show()
        {
            Show(true);
        }

        public void Hide()
        {
            Show(false);
        }

        public void ChangeStatus()
        {
            Show(!IsShown);
        }

        private void Show(bool needShow)
        {
            content.SetActive(needShow);
            IsShown = needShow;
        }
    }
}
