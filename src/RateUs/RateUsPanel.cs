/*
 * A manageable window for the rate-the-app prompt, driven by a window manager through
 * IManageableWindow. ShowState asks RateUsManager.ShowRateUs each time it is read, so whether the
 * window is active is always computed from the current PlayerPrefs state. The three button
 * handlers save the user's choice through RateUsManager, report it to metrica, clear both trigger
 * flags, and then hide the window, which notifies onWindowClose.
 */
using Core.Metrica;
using UI.UGUI;
using SolleTia.BackEnd;
using UnityEngine;

namespace RateUs
{
    public class RateUsPanel : MonoBehaviour, IManageableWindow
    {
        #region IManageableWindow

        [SerializeField] [Header("IManageableWindow settings")]
        protected string windowId;

        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        /// <summary>
        /// Set from outside through OnWindowClose; HideWindow invokes it.
        /// </summary>
        protected System.Action<IManageableWindow> onWindowClose;

        #endregion

        #region IManageableWindow impl

        public string WindowId
        {
            get { return windowId; }
        }

        public WindowShowMoment ShowMoment
        {
            get { return showMoment; }
        }

        public int WindowPriority
        {
            get { return windowPriority; }
        }

        public int MaxWindowsStackSizeToShow
        {
            get { return maxWindowsStackSizeToShow; }
        }

        public System.Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            // Every read loads the saved state, and it may report a metrica event when it returns
            // true.
            get { return RateUsManager.Instance.ShowRateUs() ? WindowShowState.Active : WindowShowState.Close; }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);

            // If nobody has assigned a close callback, the window only deactivates.
            if (onWindowClose != null)
            {
                onWindowClose(this);
            }
        }

        #endregion
        
        /// <summary>
        /// Окно было закрыто до выхода нового билда  
        /// </summary>
        public void HideBeforeNewBuild()
        {
            // Flag 1 blocks the prompt until RateUsManager.Awake sees a different build version
            // and resets the flag to 0.
            RateUsManager.Instance.Save(showInCurrentBuild: 1);
            Core.Metrica.Metrica.ReportEventRateUs("no", null);
            HideRateUs();
            HideWindow();
        }

        /// <summary>
        /// Окно было закрыто, надо обновить RateUs
        /// </summary>
        public void HideBeforeNewData()
        {
            var serverTime = PlayFabCtrl.ServerTime;
           
            // For example, with respawnRate 24, the prompt cannot return until 24 hours of server
            // time have passed.
            var newTime = serverTime.AddHours(RateUsManager.Instance.respawnRate);
            var newTimeMilliseconds = MathHelper.ToJavaScriptMilliseconds(newTime);

            RateUsManager.Instance.Save(blockDataShowRateUs: newTimeMilliseconds);
            Core.Metrica.Metrica.ReportEventRateUs("closed", null);
            HideRateUs();
            HideWindow();
        }

        private void HideRateUs()
        {
            // The prompt cannot trigger again until game code sets one of these flags again.
            RateUsManager.BestPlayer = false;
            RateUsManager.WinGame = false;
        }
        
        public void HidePressingExcellent()
        {
            // Marks the prompt as done for this build and raises the stored count by one. Once the
            // count reaches the limit, the next Awake starts the one-year block.
            RateUsManager.Instance.Save(showInCurrentBuild: 1);
            var rateUs = RateUsManager.Instance.Load();
            var countShowRateUs = rateUs.CountShowRateUs;
            RateUsManager.Instance.Save(countShowRateUs: countShowRateUs + 1);
            Application.OpenURL($"market://details?id={Application.identifier}");
            Core.Metrica.Metrica.ReportEventRateUs("yes", null);
            HideRateUs();
            HideWindow();
        }
    }
}
