/*
 * Tween resets the elapsed time, sets the start alpha and enables the component. Update then turns
 * the elapsed time into a fraction of duration and writes the blended alpha to every Graphic on
 * the object and its children each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Fades the alpha of the object's graphics from one value to another over a duration, once
    /// or back and forth.
    /// </summary>
    public class AlphaTweenerReplace : MonoBehaviour
    {
        [SerializeField]
        private float duration = 0.5f;

        [SerializeField]
        private float from;

        [SerializeField]
        private float to = 1f;

        [SerializeField]
        private bool pingPong;

        private float elapsed;

        public void SetParameters(float duration, float from, float to, bool pingPong)
        {
            this.duration = duration;
            this.from = from;
            this.to = to;
            this.pingPong = pingPong;
        }

        /// <summary>
        /// Starts the fade from the beginning.
        /// </summary>
        public void Tween()
        {
            elapsed = 0f;
            enabled = true;
            Apply(from);
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            // A zero or negative duration jumps straight to the end value.
            float t = duration > 0f ? elapsed / duration : 1f;
            if (pingPong)
            {
                // Folds the fraction into a triangle: 1.3 becomes 0.7 and 2.4 becomes 0.4. The
                // alpha therefore goes to `to` and back without end.
                t %= 2f;
                t = t > 1f ? 2f - t : t;
            }
            else if (t >= 1f)
            {
                t = 1f;
                // A one-way fade stops updating once it reaches `to`.
                enabled = false;
            }
            Apply(Mathf.Lerp(from, to, t));
        }

        private void Apply(float alpha)
        {
            foreach (var graphic in GetComponentsInChildren<Graphic>())
            {
                var color = graphic.color;
                color.a = alpha;
                graphic.color = color;
            }
        }
    }
}
