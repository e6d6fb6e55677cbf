/*
 * Minimap marker that shows either an attack or a defence icon at a given anchor. It plays a
 * matching ping sound when one is assigned and fires its animator's play trigger.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class UIMiniMapActionIcon : MonoBehaviour 
    {
        [SerializeField]
        private Image defendIcon;
        [SerializeField]
        private Image attackIcon;
        [SerializeField]
        private int blinkCountWhileShow;
        [SerializeField]
        private float oneBlinkTime;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private AudioClip attackIconPing;
        [SerializeField]
        private AudioClip defenceIconPing;

        private RectTransform rectTransform;

        private void Start()
        {
            // Show relies on this cached RectTransform, so it must not run before Start.
            rectTransform = transform as RectTransform;
        }

        public void Show(Transform parent, bool showAttackIcon)
        {
            // Parenting without keeping world position, then zeroing rotation and anchored
            // position, centres the icon on the anchor.
            rectTransform.SetParent(parent, false);
            
            rectTransform.rotation = Quaternion.Euler(Vector3.zero);
            rectTransform.anchoredPosition = Vector2.zero;
            
            bool showDefenceIcon = !showAttackIcon;
            defendIcon.enabled = showDefenceIcon;
            attackIcon.enabled = !showDefenceIcon;

            AudioClip icoPing = showDefenceIcon ? defenceIconPing : attackIconPing;
            if (icoPing != null)
            {
                GuiSoundsController.PlayClip(icoPing, GuiSoundsController.Chanel.Main);
            }
            
            // This SetParent keeps the world position just set, so the icon stays over the anchor
            // but is no longer its child.
            rectTransform.SetParent(parent.parent);
            animator.SetTrigger("play");
        }

        public void Hide()
        {
            defendIcon.enabled = false;
            attackIcon.enabled = false;
        }
    }
}
