using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Effects
{
    /// <summary>
    /// The behaviour will be changing color of the UI object when is pressed
    /// </summary>
    public class UITweenColor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private Graphic graphic;

        [SerializeField]
        private Color startColor;

        [SerializeField]
        private Color endColor;

        [SerializeField]
        private float duration;

        /// <summary>
        /// When pointer down on the object - sets the end color
        /// </summary>
        /// <param name="eventData">PointerEventData data</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Stopping first prevents a press and a release tween from fighting over the colour.
            // Starting from the current colour keeps the reversal smooth when a release interrupts
            // a tween.
            StopAllCoroutines();
            StartCoroutine(UIEffects.LerpColor(graphic, graphic.color, endColor, duration));
        }

        /// <summary>
        /// When pointer up on the object - sets the start color
        /// </summary>
        /// <param name="eventData">PointerEventData data</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            StopAllCoroutines();
            // Returns to the serialized startColor, not the colour the graphic had before the
            // press.
            StartCoroutine(UIEffects.LerpColor(graphic, graphic.color, startColor, duration));
        }
    }
}
