/*
 * A managed window that prompts guest-only accounts to link an account when they are about to
 * reach one of the configured levels. It is shown at most once per player id and level, and it can
 * redirect to the account tab of the settings panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SolleTia.BackEnd;


namespace UI.UGUI
{

	public class GuestOnlyLevelupNotificationWindow : MonoBehaviour, IManageableWindow
	{

        [Header("IManageableWindow settings")]
        [SerializeField]
		protected string windowId;
        [SerializeField]
		protected WindowShowMoment showMoment;
        [SerializeField]
		protected int windowPriority;
        [SerializeField]
		protected int maxWindowsStackSizeToShow;

		protected Action<IManageableWindow> onWindowClose;

        [SerializeField]
        protected Text notificationLabel;

        [SerializeField]
        [Header("Internal")]
        protected List<int> checkedLevels = new List<int>();


        /// <summary>
        /// Returns the live list, so a caller's changes affect the next ShowState check.
        /// </summary>
        public List<int> GetCheckedLevels()
        {
            return checkedLevels;
        }

        public void OnRedirectConfirm(bool result)
        {
            // Hides first, so the manager is notified, then pushes the settings panel and switches
            // it to the account tab once the panel exists.
            HideWindow();
            WindowManager.PushPanel(PanelType.SettingsPanel, true, (GameObject newPanel) =>
            {
                newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed();
            });
        }

        public string WindowId        { get { return windowId; } }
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
                if (PlayFabAccountCtrl.IsGuestOnlyAccount())
                {
                    // Example: currentLevel 4 and checkedLevels [5, 10] give 5, which matches, so
                    // the window is shown unless the key for 5 is already present. Only the key's
                    // presence matters.
                    foreach (int checkedLevel in checkedLevels)
                    {
                        string showedLevelKey = "checkedGuestOnlyLvl" + PlayFabCtrl.PlayFabId + checkedLevel;
                        int levelupingFor = PlayFabUserInfoCtrl.currentLevel + 1;
                        if (levelupingFor == checkedLevel && !PlayerPrefs.HasKey(showedLevelKey)) {
                            return WindowShowState.ShouldBeShown;
                        }
                    }
                }
                return WindowShowState.ShouldBeNotShown;
            }
        }

        public void ShowWindow()
        {
            gameObject.SetActive(true);
            // Builds the same key string as ShowState, "checkedGuestOnlyLvl" plus player id plus
            // next level, and stores it so this level will not trigger the window again; the
            // stored value is unused.
            string showedLevelKey = "checkedGuestOnlyLvl" + PlayFabCtrl.PlayFabId + (PlayFabUserInfoCtrl.currentLevel + 1).ToString();
            PlayerPrefs.SetInt(showedLevelKey, 0);
            notificationLabel.text = string.Format(Localization.Get("linked_accounts_levelup_message"), PlayFabUserInfoCtrl.currentLevel + 1);
        }

		public void HideWindow() 
		{
            gameObject.SetActive(false);
            if (onWindowClose != null)
                onWindowClose(this);
        }

    }
}
