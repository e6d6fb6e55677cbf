/*
 * Activates its own object and then has the premium panel add and show its offer rows; hiding only
 * deactivates the window and leaves the panel's rows in place.
 */
namespace UI.UGUI
{
    using UnityEngine;

    public class PremiumPopupWindow : MonoBehaviour
    {
        [SerializeField] private PremiumInfoPanel premiumPanel;

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            premiumPanel.ShowPremiumPanel();
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
        }
    }
}
