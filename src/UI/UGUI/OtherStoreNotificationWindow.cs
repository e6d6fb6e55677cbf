/*
 * A managed window whose ShowState always reports ShouldBeNotShown. ShowWindow only activates it,
 * and the close button hides it and reports the close to the manager through OnWindowClose.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


namespace UI.UGUI
{
    public class OtherStoreNotificationWindow : MonoBehaviour, IManageableWindow
    {

        [SerializeField]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;
        [SerializeField]
        protected int maxWindowsStackSizeToShow;

        /// <summary>
        /// Assigned through OnWindowClose and invoked by HideWindow.
        /// </summary>
        protected Action<IManageableWindow> onWindowClose;

        public string WindowId { get { return windowId; } }
        public WindowShowMoment ShowMoment { get { return showMoment; } }
        public int WindowPriority { get { return windowPriority; } }
        public int MaxWindowsStackSizeToShow { get { return maxWindowsStackSizeToShow; } }

        public Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            get
            {
                return WindowShowState.ShouldBeNotShown;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivates the window, then passes this window to the close callback if one is set, so
        /// a close button tap and a direct HideWindow call both notify the manager.
        /// </summary>
        public void HideWindow()
        {
            gameObject.SetActive(false);
            if (onWindowClose != null)
                onWindowClose(this);
        }

        public void OnTapCloseButton()
        {
            HideWindow();
        }
    }
}
