using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Tweens the object's local position between from and to over duration, forward or in
    /// reverse, after an optional delay, one frame at a time while enabled.
    /// </summary>
    public class PositionTweenerReplace : MonoBehaviour
    {
        public Vector3 from;
        public Vector3 to;
        public float duration = 0.2f;
        public float delay;

        private float factor;
        private float delayLeft;
        private bool forward = true;

        public void Play(bool playForward)
        {
            forward = playForward;
            delayLeft = delay;
            enabled = true;
        }

        public void PlayForward() => Play(true);

        public void PlayReverse() => Play(false);

        private void Update()
        {
            if (delayLeft > 0f)
            {
                delayLeft -= Time.deltaTime;
                return;
            }

            float step = duration > 0f ? Time.deltaTime / duration : 1f;
            factor = Mathf.Clamp01(factor + (forward ? step : -step));
            transform.localPosition = Vector3.Lerp(from, to, factor);
            if ((forward && factor >= 1f) || (!forward && factor <= 0f))
            {
                enabled = false;
            }
        }
    }
}
