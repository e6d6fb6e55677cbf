/*
 * Shows a fill bar that grows from empty to full over a cast duration given to Show, and hides it
 * once that time has passed. Show records start and end times from Time.time; Update recomputes
 * the fill each frame until the end time is reached.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars
{
    public class UICastBar : MonoBehaviour
    {
        [SerializeField]
        private GameObject castBarContainer;
        [SerializeField]
        private Image castBar;

        private float endTime;
        private float startTime;
        
        [UsedImplicitly]
        private void Update()
        {
            if (Time.time >= endTime)
            {
                // Show(false) moves the end time to now, so every later frame lands here and the
                // bar stays hidden until Show is called again.
                Show(false);
                return;
            }

            UpdateProgress();
        }

        protected void UpdateProgress()
        {
            // For example, with start 10, end 12 and current time 11, the progress is 0.5.
            float progress = (Time.time - startTime) / (endTime - startTime);
            castBar.fillAmount = Mathf.Clamp(progress, 0, 1);
        }

        public void Show(bool show, float time = 0)
        {
            startTime = Time.time;
            endTime = Time.time + time;
            SetContainerActive(show);
            UpdateProgress();
        }

        private void SetContainerActive(bool newActiveState)
        {
            // Only calls SetActive when the state differs, so calling Show(false) every frame
            // stays cheap.
            if (castBarContainer.activeSelf != newActiveState)
            {
                castBarContainer.SetActive(newActiveState);
            }
        }
    }
}
