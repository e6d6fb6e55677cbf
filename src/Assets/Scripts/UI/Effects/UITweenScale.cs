using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Effects
{
    /// <summary>
    /// The behaviour will be changing scale of the UI object when is pressed
    /// </summary>
    public class UITweenScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /***********************************************************************
        SERIALIZABLE PRIVATE FIELDS TOO BE SET BY UNITY EDITOR:
        -------------------------------------------------------
        private Vector2    scale        : value, by which the object will be scaled
        private float      scaleTime    : the time in which the object will reach its maximum scale
        ***********************************************************************/
        [SerializeField]
        private Vector2 scale = new Vector2(1.2f, 1.2f);

        [SerializeField]
        private float scaleTime = 0.3f;

        /// <summary>
        /// Guards against a second pointer-down, for example from another touch, multiplying the
        /// scale again.
        /// </summary>
        private bool isPointerDown;
        private Vector3 startScale = Vector3.zero;

        /// <summary>
        /// Behaviour initialization
        /// </summary>
        private void Start()
        {
            // The rest scale is captured once in Start. Scale changes made later by other code are
            // reset on pointer up.
            startScale = transform.localScale;
        }

        /// <summary>
        /// When pointer down on the object - start scaling
        /// </summary>
        /// <param name="eventData">PointerEventData data</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (isPointerDown)
            {
                return;
            }

            isPointerDown = true;

            // The target is based on the current scale, so a press during a release tween grows
            // from the partly shrunk size rather than from startScale.
            var endScale = transform.localScale;
            // Only x and y are multiplied. For example, with scale (1.2, 1.2), a rest scale of 1
            // reaches 1.2 on both axes.
            endScale.x *= scale.x;
            endScale.y *= scale.y;

            // Stopping here cancels an unfinished release tween that would otherwise keep
            // shrinking the object.
            StopAllCoroutines();
            StartCoroutine(UIEffects.ScaleTo(gameObject, endScale, scaleTime));
        }

        /// <summary>
        /// When pointer up on the object - starts scaling to the preview size
        /// </summary>
        /// <param name="eventData">PointerEventData data</param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // Resets the guard even without a matching down, so the next press always scales.
            isPointerDown = false;

            StopAllCoroutines();
            StartCoroutine(UIEffects.ScaleTo(gameObject, startScale, scaleTime));
        }
    }
}
