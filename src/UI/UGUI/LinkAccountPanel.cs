/*
 * Shows which external accounts are linked to the current PlayFab player and runs link and unlink
 * requests for them. InitLinkedAccountsInfo fetches account info from PlayFab, caches it in
 * PlayFabAccountCtrl.accountInfo, hands it to each LinkedAccountUIHandler and routes each row's
 * onLink back to OnAccountLinkAction. A tap is checked against the platform, then either opens the
 * create-account panel or asks for confirmation. OnConfirmLinkAction calls PlayFabAccountCtrl, and
 * LinkActionCallback or OnSolleTiaAccCreate report the outcome and refetch the list. The field
 * actionTriggeredHandler marks the single action in flight and is cleared whenever the progress
 * state is switched off.
 */
#region

using JetBrains.Annotations;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace UI.UGUI
{
    public class LinkAccountPanel : MonoBehaviour
    {
        public GameObject progressSpriteObject;

        public Text inProgressLabel;

        public GameObject accountHandlersGrid;

        public LinkedAccountUIHandler[] linkedAccountHandlers;

        /// <summary>
        /// Handler whose link or unlink is running or awaiting confirmation. While it is non-null,
        /// OnAccountLinkAction refuses new taps. It is reset by SetInProgressState(false), by a
        /// declined confirmation and by closing the create panel.
        /// </summary>
        private LinkedAccountUIHandler actionTriggeredHandler;

        public CreateSolleTiaAccPanel createAccPanel;


        /// <summary>
        /// Wires the create-account panel's callbacks once and starts with that panel and the
        /// progress label hidden.
        /// </summary>
        private void Awake()
        {
            createAccPanel.gameObject.SetActive(false);
            createAccPanel.onAccountCreateDelegate = OnSolleTiaAccCreate;
            createAccPanel.onCloseDelegate = OnSolleTiaAccPanelClose;
            inProgressLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// With hideInfoOnUpdate true every row is blanked by passing null before the request, so
        /// stale data is not shown while loading. The refreshes after a finished action pass false,
        /// so the old values stay visible until the new ones arrive.
        /// </summary>
        public void InitLinkedAccountsInfo(bool hideInfoOnUpdate)
        {
            if (hideInfoOnUpdate)
            {
                foreach (LinkedAccountUIHandler handler in linkedAccountHandlers)
                {
                    handler.InitWithAccountInfo(null);
                }
            }

            // The refreshes in this file run right after SetInProgressState(false) has cleared
            // actionTriggeredHandler, so the label then shows the retrieve-info text.
            SetInProgressState(true);
            var request = new GetAccountInfoRequest {PlayFabId = PlayFabCtrl.PlayFabId};
            PlayFabClientAPI.GetAccountInfo(request, getInfoResult =>
            {
                PlayFabAccountCtrl.accountInfo = getInfoResult.AccountInfo;
                SetInProgressState(false);
                foreach (var handler in linkedAccountHandlers)
                {
                    handler.InitWithAccountInfo(PlayFabAccountCtrl.accountInfo);
                    // Plain assignment rather than +=, so repeated refreshes do not stack
                    // callbacks on a row.
                    handler.onLink = OnAccountLinkAction;
                    // The VK row is deactivated outside the Russian build configuration. Nothing
                    // here reactivates it.
                    if (handler.accountType == LinkedAccountUIHandler.LinkedAccountType.VKAccount &&
                        SettingsCtrl.CurrentBuildConfiguration() != SettingsCtrl.BuildConfiguration.RussianBuild)
                        handler.gameObject.SetActive(false);
                }
            }, error =>
            {
                // On failure the error goes to the shared handler and the spinner stops, but the
                // rows keep whatever they showed before.
                PlayFabErrorCtrl.onError(error);
                SetInProgressState(false);
            });
        }

        /// <summary>
        /// Entry point for a row tap. Only one action may run at a time: while
        /// actionTriggeredHandler is set, the tap only shows an in-progress notice.
        /// </summary>
        private void OnAccountLinkAction(LinkedAccountUIHandler handler)
        {
            if (actionTriggeredHandler != null)
            {
                NotificationViewManager.ShowInfoWindow(
                    Localization.Get("linked_accounts_link_in_progress"));
                return;
            }

            // The SolleTia row skips the confirm window and opens the create-account panel. That
            // panel's callbacks, OnSolleTiaAccCreate or OnSolleTiaAccPanelClose, finish or cancel
            // the action.
            if (handler.accountType == LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount)
            {
                if (CheckAccountActionAvailable(handler))
                {
                    actionTriggeredHandler = handler;
                    createAccPanel.gameObject.SetActive(true);
                }

                return;
            }

            if (CheckAccountActionAvailable(handler))
            {
                actionTriggeredHandler = handler;
                bool isLinking = !handler.isAccountLinked();
                // Linking gets the link confirmation. Unlinking gets the last-unlink warning when
                // LinkedAccountsCount() is 1, for example when only this row is linked, and
                // otherwise the ordinary unlink message.
                var messageText = isLinking
                    ? Localization.Get("linked_accounts_confirm_link_message")
                    : LinkedAccountsCount() == 1
                        ? Localization.Get("linked_accounts_confirm_last_unlink_message")
                        : Localization.Get("linked_accounts_confirm_unlink_message");
                NotificationViewManager.ShowActionWindow(messageText, OnConfirmLinkAction);
            }
        }

        /// <summary>
        /// Completion callback for PlayFabAccountCtrl.LinkAccount and UnlinkAccount. On success the
        /// message is picked from isAccountLinked(), read before the refetch below: linked selects
        /// the unlink text and unlinked selects the link text.
        /// </summary>
        private void LinkActionCallback(bool result, string errorMessage, bool ignoreProcessError)
        {
            if (result)
            {
                var resultMessage = actionTriggeredHandler.isAccountLinked()
                    ? Localization.Get("settings_successful_unlink_message")
                    : Localization.Get("settings_successful_link_message");
                NotificationViewManager.ShowInfoWindow(
                    actionTriggeredHandler.AccountName() + "\n" + resultMessage);
                // SetInProgressState(false) clears actionTriggeredHandler, so it has to follow the
                // message that reads the handler's name and state.
                SetInProgressState(false);
                InitLinkedAccountsInfo(false);
            }
            else
            {
                // No error window is shown when ignoreProcessError is set, or when a VK attempt
                // fails with the exact message "AuthorizationFailed". Progress is stopped either
                // way.
                bool showError = !(actionTriggeredHandler.accountType ==
                                   LinkedAccountUIHandler.LinkedAccountType.VKAccount &&
                                   errorMessage == "AuthorizationFailed") && !ignoreProcessError;
                if (showError)
                {
                    NotificationViewManager.ShowErrorWindow(errorMessage);
                }

                SetInProgressState(false);
            }
        }

        /// <summary>
        /// Answer from the confirm window. Declining drops the pending handler. Accepting starts an
        /// unlink or a link, chosen from the handler's current state, and the result arrives in
        /// LinkActionCallback.
        /// </summary>
        private void OnConfirmLinkAction(bool confirm)
        {
            if (confirm)
            {
                // Guard for the case where the pending handler was cleared before the answer came
                // in.
                if (actionTriggeredHandler == null)
                {
                    return;
                }

                SetInProgressState(true);
                if (actionTriggeredHandler.isAccountLinked())
                {
                    PlayFabAccountCtrl.UnlinkAccount(actionTriggeredHandler.accountType, LinkActionCallback);
                }
                else
                {
                    PlayFabAccountCtrl.LinkAccount(actionTriggeredHandler.accountType, LinkActionCallback);
                }
            }
            else
            {
                actionTriggeredHandler = null;
            }
        }

        /// <summary>
        /// Counts every handler in the array that reports a linked account, including rows that
        /// were deactivated.
        /// </summary>
        private int LinkedAccountsCount()
        {
            int res = 0;
            foreach (var handler in linkedAccountHandlers)
            {
                if (handler.isAccountLinked())
                {
                    res++;
                }
            }

            return res;
        }


        /// <summary>
        /// For an unlinked account, Android device and Google links need the Android runtime and
        /// Game Center and iOS device links need the iPhone runtime, while VK and SolleTia are
        /// always allowed. A type not listed leaves the result false. An already linked account may
        /// be unlinked unless it is the SolleTia account. A refusal shows an error window before
        /// returning false.
        /// </summary>
        private bool CheckAccountActionAvailable(LinkedAccountUIHandler handler)
        {
            bool isAvailable = false;
            var errorMessage = string.Empty;
            if (!handler.isAccountLinked())
            {
                switch (handler.accountType)
                {
                    case LinkedAccountUIHandler.LinkedAccountType.AndroidDeviceAccount:
                        isAvailable = Application.platform == RuntimePlatform.Android;
                        errorMessage = isAvailable
                            ? string.Empty
                            : Localization.Get("linked_accounts_link_android_id_not_available");
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.GameCenterAccount:
                        isAvailable = Application.platform == RuntimePlatform.IPhonePlayer;
                        errorMessage = isAvailable
                            ? string.Empty
                            : Localization.Get("linked_accounts_link_gamecenter_not_available");
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.GoogleAccount:
                        isAvailable = Application.platform == RuntimePlatform.Android;
                        errorMessage = isAvailable
                            ? string.Empty
                            : Localization.Get("linked_accounts_link_google_not_available");
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.iOsDeviceAccount:
                        isAvailable = Application.platform == RuntimePlatform.IPhonePlayer;
                        errorMessage = isAvailable
                            ? string.Empty
                            : Localization.Get("linked_accounts_link_ios_id_not_available");
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.VKAccount:
                        isAvailable = true;
                        break;
                    case LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount:
                        isAvailable = true;
                        break;
                }
            }
            else
            {
                isAvailable = handler.accountType != LinkedAccountUIHandler.LinkedAccountType.SolletiaAccount;
                errorMessage = Localization.Get("linked_accounts_link_solletia_not_available");
            }


            if (!isAvailable)
            {
                NotificationViewManager.ShowErrorWindow(errorMessage);
            }

            return isAvailable;
        }


        /// <summary>
        /// Toggles the spinner, the label and every row's own progress state. Turning progress off
        /// also forgets actionTriggeredHandler, so the label text below is chosen after that reset.
        /// </summary>
        private void SetInProgressState(bool inProgress)
        {
            progressSpriteObject.SetActive(inProgress);
            if (!inProgress)
            {
                actionTriggeredHandler = null;
            }

            inProgressLabel.gameObject.SetActive(inProgress);
            // The label shows the retrieve-info text when no action is pending. Otherwise it shows
            // the unlink text for a linked account and the link text for an unlinked one.
            inProgressLabel.text = actionTriggeredHandler == null ? Localization.Get("settings_retrieve_info_progress")
                : actionTriggeredHandler.isAccountLinked() ? Localization.Get("settings_unlink_in_progress")
                : Localization.Get("settings_link_in_progress");
            foreach (var handler in linkedAccountHandlers)
            {
                handler.SetInProgressState(inProgress);
            }
        }

        private void OnSolleTiaAccPanelClose()
        {
            actionTriggeredHandler = null;
        }


        /// <summary>
        /// Result from the create-account panel. Success closes the panel, announces the link and
        /// refetches the list. Failure only shows the error, leaving the panel open and
        /// actionTriggeredHandler set for another try.
        /// </summary>
        private void OnSolleTiaAccCreate(bool result, string errorMessage)
        {
            if (result)
            {
                createAccPanel.gameObject.SetActive(false);
                NotificationViewManager.ShowInfoWindow(
                    actionTriggeredHandler.AccountName() + "\n" +
                    Localization.Get("settings_successful_link_message"));
                SetInProgressState(false);
                InitLinkedAccountsInfo(false);
            }
            else
            {
                NotificationViewManager.ShowErrorWindow(errorMessage);
            }
        }
    }
}
