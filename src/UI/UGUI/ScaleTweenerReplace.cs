using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Tweens the object's local scale between from and to over duration, forward or in reverse,
    /// one frame at a time while enabled.
    /// </summary>
    public class ScaleTweenerReplace : MonoBehaviour
    {
        public Vector3 from = Vector3.one;
        public Vector3 to = Vector3.one;
        public float duration = 0.2f;

        private float factor;
        private bool forward = true;

        /// <summary>
        /// Tweens go from its current scale to scale, adding the tweener when it has none.
        /// </summary>
        public static ScaleTweenerReplace Begin(GameObject go, float duration, Vector3 scale)
        {
            var tween = go.GetComponent<ScaleTweenerReplace>();
            if (!tween) tween = go.AddComponent<ScaleTweenerReplace>();
            tween.duration = duration;
            tween.from = go.transform.localScale;
            tween.to = scale;
            tween.factor = 0f;
            tween.Play(true);
            if (duration <= 0f)
            {
                tween.Sample(1f);
                tween.enabled = false;
            }
            return tween;
        }

        public void Play(bool playForward)
        {
            forward = playForward;
            enabled = true;
        }

        public void PlayForward() => Play(true);

        public void PlayReverse() => Play(false);

        public void ResetToBeginning()
        {
            factor = forward ? 0f : 1f;
            Sample(factor);
        }

        public void SetStartToCurrentValue() => from = transform.localScale;

        public void SetEndToCurrentValue() => to = transform.localScale;

        private void Update()
        {
            float step = duration > 0f ? Time.deltaTime / duration : 1f;
            factor = Mathf.Clamp01(factor + (forward ? step : -step));
            Sample(factor);
            if ((forward && factor >= 1f) || (!forward && factor <= 0f))
            {
                enabled = false;
            }
        }

        private void Sample(float t)
        {
            transform.localScale = Vector3.Lerp(from, to, t);
        }
    }
}
