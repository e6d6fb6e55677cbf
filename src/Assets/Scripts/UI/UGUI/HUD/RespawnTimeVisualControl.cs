/*
 * Shows a respawn countdown on this object's UI Text by polling an IUnitRespawnControlAspect from
 * a coroutine. Static Activate and Deactivate go through the instance that most recently ran
 * Awake; Awake also hides the text. Activate stores the aspect, shows the text and restarts
 * polling. The coroutine redraws only when the respawn time has moved by more than half a second
 * since the last draw, and it ends after drawing zero once the time turns negative.
 */
using System.Collections;
using Core.Shared.GameLogic.Aspects;
using JetBrains.Annotations;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UGUI.HUD
{
    /// <summary>
    /// UI control that draws respawn time to screen UI
    /// </summary>
    public class RespawnTimeVisualControl: MonoBehaviour
    {
        /// <summary>
        /// Filled lazily by SelfText, so the first access can come from Awake before any other code
        /// runs.
        /// </summary>
        private UnityEngine.UI.Text text;

        /// <summary>
        /// Set in Awake. Activate and Deactivate throw if no instance has woken.
        /// </summary>
        protected static RespawnTimeVisualControl This;

        /// <summary>
        /// Holds the running poll, and the coroutine sets it back to null when it finishes.
        /// DisableTimer stops the coroutine but leaves the handle set.
        /// </summary>
        private Coroutine updateRoutine;

        private IUnitRespawnControlAspect respawnControl;

        private Text SelfText
        {
            get
            {
                if (text == null)
                {
                    text = GetComponent<UnityEngine.UI.Text>();
                }
                return text;
            }
        }

        [UsedImplicitly]
        protected void Awake()
        {
            this.SelfText.enabled = false;
            This = this;
        }

        [UsedImplicitly]
        protected void OnEnable()
        {
            // Unity stops coroutines when an object is disabled, so a handle that is still set is
            // taken as a sign to restart polling on re-enable. The fresh routine starts from
            // lastRespawnTime 0, so it redraws at once unless the time is within 0.5 of zero.
            if (this.updateRoutine != null)
            {
                this.StopCoroutine(this.updateRoutine);
                this.updateRoutine = this.StartCoroutine(this.UpdateCoroutine());
            }
        }

        /// <summary>
        /// Activates timer
        /// </summary>
        /// <param name="newRespawnControl"></param>
        public static void Activate(IUnitRespawnControlAspect newRespawnControl)
        {
            This.EnableTimer(newRespawnControl);
        }

        /// <summary>
        /// Deativate timer
        /// </summary>
        public static void Deactivate()
        {
            This.DisableTimer();
        }

        private void EnableTimer(IUnitRespawnControlAspect newRespawnControl)
        {
            this.respawnControl = newRespawnControl;
                // Any previous poll is stopped before starting a new one, so repeated Activate
                // calls leave a single coroutine reading the latest aspect.
                This.SelfText.enabled = true;
                if (this.updateRoutine != null)
                {
                    this.StopCoroutine(this.updateRoutine);
                }
                this.updateRoutine = this.StartCoroutine(this.UpdateCoroutine());
        }

        private void DisableTimer()
        {
            if (this.updateRoutine != null)
            {
                this.StopCoroutine(this.updateRoutine);
            }
            this.SelfText.enabled = false;
        }

        private IEnumerator UpdateCoroutine()
        {
            // Starting at 0 forces the first draw, unless NextRespawnTime is already within 0.5 of
            // zero.
            var lastRespawnTime = 0f;
            while (true)
            {
                
                // The 0.5 threshold and the 0.25 s wait mean the display can lag. For example,
                // after drawing 30.0, a reading of 29.7 is skipped and 29.4 is drawn.
                if (Mathf.Abs(this.respawnControl.NextRespawnTime - lastRespawnTime) > 0.5f)
                {
                    lastRespawnTime = this.respawnControl.NextRespawnTime;
                    // A negative time is clamped and drawn as 00 : 00, and the loop then ends so
                    // the code below clears the handle.
                    if (lastRespawnTime < 0)
                    {
                        lastRespawnTime = 0;
                        this.DrawRespawnText(lastRespawnTime);
                        break;
                    }
                    this.DrawRespawnText(lastRespawnTime);
                }
                yield return new WaitForSeconds(0.25f);
            }

            this.updateRoutine = null;
        }

        private void DrawRespawnText(float totalRespawnTime)
        {
            // Splits the seconds into whole minutes and leftover whole seconds, each padded to two
            // digits. For example, 125.7 gives "02 : 05" under the localized heading.
            var minutes = Mathf.FloorToInt(totalRespawnTime / 60f);
            this.SelfText.text = string.Format("{0}\n{1} : {2}", Localization.Get("ingame_timer_respawn", true), minutes.ToString("00"), Mathf.FloorToInt(totalRespawnTime - minutes * 60f).ToString("00"));
        }
    }
}
