/*
 * Shows the tutorial teacher's message inside a canvas group. SetText fades the group in, types
 * the text out using unscaled time, and schedules a fade-out after the given duration. Update does
 * typing and the hide check only while the component is enabled. Hiding and ClearMessage both
 * disable it, so nothing further happens until the next SetText.
 */
namespace Tutorial.UGUI {
    using Assets.Scripts.UI.Effects;
    using UnityEngine;
    using UnityEngine.UI;

    public class UGUITeacherHandler : MonoBehaviour {
        #region Inspector fields
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private Text label;
        #endregion

        public float textShowSpeed = 50.0f;
        public Color notCompleteColor = Color.black;
        public Color completeColor = Color.green;

        private string text;
        private bool textShowing;
        private float textShowingStartTime;
        private float hideTime;
        private float delta;
        private int showingCount;

        private void Awake() {
            // Starts invisible so that the first SetText fades in from zero.
            this.canvasGroup.alpha = 0.0f;
        }

        public void SetText(string text, float duration) {
            this.enabled = true;
            // Stops any fade still running, so a pending fade-out cannot keep lowering alpha while
            // the new message fades in.
            this.StopAllCoroutines();
            this.StartCoroutine(UIEffects.LerpAlpha(this.canvasGroup, this.canvasGroup.alpha, 1.0f, 0.5f));
            this.text = text;
            this.label.text = string.Empty;
            this.textShowing = true;
            // Unscaled time keeps the typing and the hide timer running while Time.timeScale is
            // zero.
            this.textShowingStartTime = Time.unscaledTime;
            this.hideTime = Time.unscaledTime + duration;
        }

        public void SetText(string text) {
            // A float.MaxValue duration puts hideTime out of reach, so the message stays until
            // ClearMessage or another SetText.
            this.SetText(text, float.MaxValue);
        }

        private void Update() {
            this.UpdateTextShow();
            this.UpdateHide();
        }

        protected void UpdateTextShow() {
            if(!this.textShowing) {
                return;
            }
            this.delta = Time.unscaledTime - this.textShowingStartTime;
            this.showingCount = Mathf.Clamp((int)(this.textShowSpeed * this.delta), 0, this.text.Length);
            if(this.showingCount >= text.Length) {
                this.textShowing = false;
            }
            this.label.text = this.text.Substring(0, this.showingCount);
        }

        private void UpdateHide() {
            // This fires once: disabling the component stops Update, while the started fade
            // coroutine keeps running because disabling a behaviour does not stop its coroutines.
            if(Time.unscaledTime >= this.hideTime) {
                this.StartCoroutine(UIEffects.LerpAlpha(this.canvasGroup, 1.0f, 0.0f, 0.5f));
                this.enabled = false;
            }
        }

        public void ClearMessage() {
            this.label.text = string.Empty;
            // Always fades from full alpha, whatever the group's current alpha is.
            this.StartCoroutine(UIEffects.LerpAlpha(this.canvasGroup, 1.0f, 0.0f, 0.5f));
            this.enabled = false;
        }

        private void LerpAlpha(float from, float to, float duration) {
            this.StopAllCoroutines();
            this.StartCoroutine(UIEffects.LerpAlpha(this.canvasGroup, from, to, duration));
        }
    }
}
