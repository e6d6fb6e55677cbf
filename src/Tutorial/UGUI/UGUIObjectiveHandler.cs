/*
 * Runs one objective row in the tutorial HUD. Every frame it checks completion against tutorial
 * event states, types its text out a character at a time, and fades out once FadeDestroy has been
 * called. UGUITutorialCtrl creates the row, sets uniqueName and the two event lists, and calls
 * SetText. When the fade ends, the row passes itself back to UGUITutorialCtrl.RemoveObjective.
 * Completion decides which of the two images is active and which label color is used.
 */
namespace Tutorial.UGUI {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UGUIObjectiveHandler : MonoBehaviour {
        public Image noCompleteSprite;
        public Image completeSprite;
        public Text label;

        [HideInInspector]
        public string uniqueName;
        [HideInInspector]
        public List<string> trueEvents = new List<string>();
        [HideInInspector]
        public List<string> falseEvents = new List<string>();

        /// <summary>
        /// Characters revealed per second of game time; at 50, a 25-character text is fully shown
        /// after 0.5 s.
        /// </summary>
        public float textShowSpeed = 50.0f;
        public Color notCompleteColor = Color.black;
        public Color completeColor = Color.green;

        private string text;
        private bool textShowing;
        private float textShowingStartTime;
        private bool autoDestroy;
        private float autoDestroyStartTime;
        private float autoDestroyTime;
        private Color lastColor;

        /// <summary>
        /// Empties the label and restarts the reveal clock, so a second call replays the typing
        /// from the first character.
        /// </summary>
        public void SetText(string text) {
            this.text = text;
            this.label.text = string.Empty;
            this.textShowing = true;
            this.textShowingStartTime = Time.time;
        }

        public void FadeDestroy(float destroyTime) {
            this.autoDestroy = true;
            this.autoDestroyStartTime = Time.time;
            this.autoDestroyTime = destroyTime;
        }

        private void Start() {
            this.UpdateStatus();
        }

        private void Update() {
            this.UpdateStatus();
            this.UpdateTextShow();
            // UpdateStatus resets the label color every frame, so UpdateAutoDestroy must run after
            // it to put the fade alpha back on top.
            this.UpdateAutoDestroy();
        }

        protected void UpdateTextShow() {
            if(!this.textShowing) {
                return;
            }
            float dTime = Time.time - this.textShowingStartTime;
            // The cast truncates, so each character appears only after a full 1/textShowSpeed
            // seconds. The clamp keeps Substring inside the string: 50 * 0.7 s = 35 on a
            // 20-character text becomes 20, which also ends the reveal.
            int textLength = Mathf.Clamp((int)(this.textShowSpeed * dTime), 0, text.Length);
            if(textLength >= text.Length) {
                this.textShowing = false;
            }
            this.label.text = text.Substring(0, textLength);
        }

        protected void UpdateAutoDestroy() {
            if(!this.autoDestroy) {
                return;
            }
            float dTime = Time.time - this.autoDestroyStartTime;
            if(dTime >= this.autoDestroyTime) {
                Tutorial.UGUI.UGUITutorialCtrl.RemoveObjective(this);
                return;
            }
            Color color = this.label.color;
            // Alpha falls linearly from 1 to 0 over autoDestroyTime; with a 2 s fade and 0.5 s
            // elapsed it is 0.75. Both images then take the incomplete image's color with that
            // alpha.
            color.a = 1.0f - dTime / this.autoDestroyTime;
            this.label.color = color;
            this.lastColor = this.noCompleteSprite.color;
            this.lastColor.a = color.a;
            this.noCompleteSprite.color = this.lastColor;
            this.completeSprite.color = this.lastColor;
        }

        protected void UpdateStatus() {
            // Complete only when every trueEvents entry checks true and every falseEvents entry
            // checks false. Empty lists count as satisfied, so a row with no events shows as
            // complete at once.
            bool complete = true;
            foreach(string trueEv in trueEvents) {
                if(!TutorialEventsCtrl.CheckEventStatus(trueEv, true)) {
                    complete = false;
                    break;
                }
            }
            if(complete) {
                foreach(string falseEv in falseEvents) {
                    if(!TutorialEventsCtrl.CheckEventStatus(falseEv, false)) {
                        complete = false;
                        break;
                    }
                }
            }

            // SetActive is called only when the state actually changes, rather than on every
            // frame.
            if(this.completeSprite.gameObject.activeSelf != complete) {
                this.completeSprite.gameObject.SetActive(complete);
            }
            if(this.noCompleteSprite.gameObject.activeSelf == complete) {
                this.noCompleteSprite.gameObject.SetActive(!complete);
            }

            this.label.color = complete ? this.completeColor : this.notCompleteColor;
        }
    }
}
