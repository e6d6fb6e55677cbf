/*
 * Slides a panel in and out with the PositionTweenerReplace on the same object: hiding plays
 * forward at once, showing plays in reverse after a delay of one duration. A first call that shows
 * is ignored.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class PanelHider : MonoBehaviour
    {
        [SerializeField] private GameObject weaponSlider;
        public float forceDuration;
        bool _hide;
        float duration;
        bool first = true;

        public void Show(bool value)
        {
            _hide = !value;

            if (first && !_hide)
            {
                first = false;
                return;
            }

            var tweener = GetComponent<PositionTweenerReplace>();
            tweener.enabled = true;
            // A hide on the first call uses zero duration, so the panel jumps out instantly.
            tweener.duration = first ? 0 : duration;
            tweener.delay = _hide ? 0 : duration;

            if (_hide)
                tweener.PlayForward();
            else
                tweener.PlayReverse();

            first = false;
        }

        void Awake()
        {
            // A forceDuration above 0.001 in magnitude overrides the tweener's own duration.
            if (System.Math.Abs(forceDuration) > 0.001f)
                GetComponent<PositionTweenerReplace>().duration = forceDuration;

            duration = GetComponent<PositionTweenerReplace>().duration;
        }
    }
}
