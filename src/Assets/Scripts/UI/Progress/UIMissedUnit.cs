/*
 * Pooled icon for one missed unit, exposing its Image so the owner can tint it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIMissedUnit : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        public Image Icon
        {
            get
            {
                return icon;
            }
        }
    }
}
