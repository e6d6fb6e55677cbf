/*
 * A popup that invites the player to change their name once their level reaches a configured
 * threshold, and does so only once. ShowState decides whether the popup should appear. ShowWindow
 * fills in the message and saves the viewed flag. HideWindow reports the close through the
 * OnWindowClose callback. The confirm button closes the popup and opens the settings panel on its
 * change-name tab.
 */
using System;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ChangeNameWindow : MonoBehaviour, IManageableWindow
    {
        /// <summary>
        /// The level threshold the player must reach; ShowState compares it against currentLevel +
        /// 1.
        /// </summary>
        [SerializeField, Header("Common settings")]
        protected int levelToCheck;

        [SerializeField]
        protected Text messageLabel;

        [SerializeField, Header("Manageable Window settings")]
        protected string windowId;

        [SerializeField]
        protected WindowShowMoment showMoment;

        [SerializeField]
        protected int windowPriority;

        [SerializeField]
        protected int maxWindowsStackSizeToShow;

        /// <summary>
        /// Set from outside through OnWindowClose; HideWindow invokes it with this window.
        /// </summary>
        protected Action<IManageableWindow> onWindowClose;

        public int GetCheckedLevel() { return levelToCheck; }

        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            get
            {
                // Both conditions must hold: level high enough and the popup not yet viewed.
                // Example: with levelToCheck 5 and currentLevel 4, 4 + 1 >= 5 passes, so the popup
                // shows if it has not been viewed.
                if (SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel + 1 >= levelToCheck && !SolleTia.BackEnd.PlayFabUserNameCtrl.ChangeNameWindowViewed)
                {
                    return WindowShowState.ShouldBeShown;
                }

                return WindowShowState.ShouldBeNotShown;
            }
        }

        public void ShowWindow() 
        {
            gameObject.SetActive(true);
            // The same currentLevel + 1 value that ShowState tested is formatted into the
            // localized text.
            messageLabel.text = string.Format(Localization.Get("change_name_popup_text"), SolleTia.BackEnd.PlayFabUserInfoCtrl.currentLevel + 1);
            // Saves the viewed flag as true and passes the existing change count through
            // unchanged, so only the viewed state is written.
            SolleTia.BackEnd.PlayFabUserNameCtrl.SaveChangeNameState(true, SolleTia.BackEnd.PlayFabUserNameCtrl.ChangeNameCount);
        }

        public void HideWindow() 
        {
            gameObject.SetActive(false);
            // Null-conditional, so hiding works even when no close listener has been assigned.
            onWindowClose?.Invoke(this);
        }

        public void OnPressCloseButton()
        {
            HideWindow();
        }

        public void OnRedirectConfirm()
        {
            HideWindow();

            // The tab switch runs in the push callback because it needs the SettingsPanel
            // component on the newly created panel object.
            WindowManager.PushPanel(PanelType.SettingsPanel, true, (GameObject newPanel) => { newPanel.GetComponent<SettingsPanel>().OnChangeNameTabPressed(); });
        }
    }
}
