/*
 * Settings screen with three tabs: general options, linked accounts and name change. Enabling it
 * copies the values stored in SettingsCtrl into the toggles and the quality slider. Disabling
 * writes them back and saves, so changes take effect when the panel closes. Tab buttons go through
 * SelectTab, and the account and name tabs open only for a player with a PlayFab id, where they
 * also initialise their own panels. Sign-out asks for confirmation, then resets the window stack
 * to the user panel and logs out.
 */
#region

using JetBrains.Annotations;
using Network.Logins;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace UI.UGUI
{
    public class SettingsPanel : MonoBehaviour
    {
        public enum SettingsTabType
        {
            SettingsTab,
            AccountsTab,
            ChangeNameTab
        }

        [SerializeField] protected GameObject signOutButton;
        public Toggle shadowToggle;
        public Toggle fogToggle;
        public Toggle autoaimingToggle;
        public Toggle locationDetailsToggle;
        public Toggle showWeaponRangeToggle;
        public Toggle showDamageTextToggle;
        public Slider graphicsQuality;
        public Color selectedColor;
        public Color unselectedColor;
        public int selectedTabFontSize;
        public int unselectedTabFontSize;
        public Text memorySizeLabel;
        public GameObject linkAccountWindowObject;

        public GameObject settingsTabPanel;
        public GameObject accountTabPanel;
        public GameObject changeNameTabPanel;
        public Text settingsTabLabel;
        public Text accountLinkTabLabel;
        public Text changeNameTabLabel;


        /// <summary>
        /// Starts on the general tab with the link-account window hidden.
        /// </summary>
        private void Awake()
        {
            SelectTab(SettingsTabType.SettingsTab);
            linkAccountWindowObject.SetActive(false);
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            // Registers the panel as shown and hides the currency display. OnDisable undoes both.
            UIPanelsHandler.RegisterPanel(HandledPanel.Settings, true);
            CurrencyDisplay.Showed = false;

            // An empty PlayFab id forces the general tab and hides the sign-out button. The
            // account and name tabs refuse to open in the same case.
            bool isGuestOnlyAcc = string.IsNullOrEmpty(PlayFabCtrl.PlayFabId);

            if (isGuestOnlyAcc)
            {
                SelectTab(SettingsTabType.SettingsTab);
            }

            signOutButton.SetActive(!isGuestOnlyAcc);
            memorySizeLabel.text = DeviceHelper.GetDeviceMemory() + " Mb";
            // Each control is optional: a null reference leaves its stored setting untouched here
            // and in OnDisable.
            if (shadowToggle != null)
                shadowToggle.isOn = SettingsCtrl.shadowEnabled;
            if (fogToggle != null)
                fogToggle.isOn = SettingsCtrl.fogEnabled;
            if (autoaimingToggle != null)
                autoaimingToggle.isOn = SettingsCtrl.autoAimingEnabled;
            if (locationDetailsToggle != null)
                locationDetailsToggle.isOn = SettingsCtrl.locationDetailsEnabled;
            if (showWeaponRangeToggle != null)
                showWeaponRangeToggle.isOn = SettingsCtrl.showWeaponRange;
            if (showDamageTextToggle != null)
                showDamageTextToggle.isOn = SettingsCtrl.showDamageText;
            if (graphicsQuality != null)
                graphicsQuality.value = SettingsCtrl.graphicQuality;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.Settings, false);
            CurrencyDisplay.Showed = true;
            if (shadowToggle != null)
                SettingsCtrl.shadowEnabled = shadowToggle.isOn;
            if (fogToggle != null)
                SettingsCtrl.fogEnabled = fogToggle.isOn;
            if (autoaimingToggle != null)
                SettingsCtrl.autoAimingEnabled = autoaimingToggle.isOn;
            if (locationDetailsToggle != null)
                SettingsCtrl.locationDetailsEnabled = locationDetailsToggle.isOn;
            if (showWeaponRangeToggle != null)
                SettingsCtrl.showWeaponRange = showWeaponRangeToggle.isOn;
            if (showDamageTextToggle != null)
                SettingsCtrl.showDamageText = showDamageTextToggle.isOn;
            // The slider value is truncated when stored, so 2.7 becomes 2.
            if (graphicsQuality != null)
                SettingsCtrl.graphicQuality = (int) graphicsQuality.value;
            // Saving happens only on disable, so values changed while the panel is open stay in
            // the controls until it closes.
            SettingsCtrl.SaveSettings();
        }

        /// <summary>
        /// Ignored when the tab is already open or there is no PlayFab id. Otherwise it opens the
        /// tab and refetches account info with the rows blanked.
        /// </summary>
        public void OnAccountTabPressed()
        {
            if (!accountTabPanel.activeSelf && !string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
            {
                SelectTab(SettingsTabType.AccountsTab);
                accountTabPanel.GetComponent<LinkAccountPanel>().InitLinkedAccountsInfo(true);
            }
        }

        public void OnChangeNameTabPressed()
        {
            if (!changeNameTabPanel.activeSelf && !string.IsNullOrEmpty(PlayFabCtrl.PlayFabId))
            {
                SelectTab(SettingsTabType.ChangeNameTab);
                // The name panel is initialised on every switch to this tab, never while the tab
                // is already active.
                changeNameTabPanel.GetComponent<ChangeNameTabPanel>().Initialize();
            }
        }

        public void OnSettingsTabPressed()
        {
            SelectTab(SettingsTabType.SettingsTab);
        }

        /// <summary>
        /// Exactly one tab ends up selected: it gets the selected colour and font size and its
        /// panel is shown, while the other two are restyled and hidden.
        /// </summary>
        private void SelectTab(SettingsTabType tabType)
        {
            ConfigureTab(settingsTabLabel, settingsTabPanel, tabType == SettingsTabType.SettingsTab);
            ConfigureTab(accountLinkTabLabel, accountTabPanel, tabType == SettingsTabType.AccountsTab);
            ConfigureTab(changeNameTabLabel, changeNameTabPanel, tabType == SettingsTabType.ChangeNameTab);
        }

        /// <summary>
        /// A null label or panel is skipped, so a tab can work without either one.
        /// </summary>
        private void ConfigureTab(Text tabLabel, GameObject tabPanel, bool selected)
        {
            if (tabLabel != null)
            {
                tabLabel.color = selected ? selectedColor : unselectedColor;
                tabLabel.fontSize = selected ? selectedTabFontSize : unselectedTabFontSize;
            }

            if (tabPanel != null)
            {
                tabPanel.SetActive(selected);
            }
        }

        /// <summary>
        /// Closes this panel, then lets the tutorial controller raise a tutorial if an instance
        /// exists.
        /// </summary>
        public void OnTapBackButton()
        {
            WindowManager.PopCurrentPanel();
            if (DynamicTutorialsController.Instance == null)
                return;
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        /// <summary>
        /// Guest-only accounts get a dedicated logout warning. Other accounts get the generic
        /// confirmation.
        /// </summary>
        public void OnTapLogOutBUtton()
        {
            if (PlayFabAccountCtrl.IsGuestOnlyAccount())
            {
                NotificationViewManager.ShowGuestLogoutActionWindow(OnGuestOnlyConfirm);
            }
            else
            {
                NotificationViewManager.ShowActionWindow(Localization.Get("account_logout_confirmation_msg"),
                    OnSignConfirm);
            }
        }

        private void OnSignConfirm(bool confirm)
        {
            if (confirm)
            {
                // Logout runs inside the callback passed to SetRootPanel, after the stack is reset
                // to the user panel.
                WindowManager.SetRootPanel(PanelType.UserPanel, false,
                    newRootPanel => { PlayFabLoginCtrl.LogOut(true); });
            }
        }

        private void OnGuestOnlyConfirm(bool confirmLogout)
        {
            if (confirmLogout)
            {
                WindowManager.SetRootPanel(PanelType.UserPanel, false,
                    newRootPanel => { PlayFabLoginCtrl.LogOut(true); });
            }
            else
            {
                // Declining the guest logout pushes a new settings panel and calls its account-tab
                // handler. That handler still opens the tab only when a PlayFab id is present.
                WindowManager.PushPanel(PanelType.SettingsPanel, true,
                    newPanel => { newPanel.GetComponent<SettingsPanel>().OnAccountTabPressed(); });
            }
        }
    }
}
