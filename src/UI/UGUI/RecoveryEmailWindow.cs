/*
 * Collects an email address and asks the backend to send a password recovery message to it. While
 * the request runs, the send button is disabled and a progress sprite is shown; the outcome is
 * then reported in an info window.
 */
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class RecoveryEmailWindow : MonoBehaviour
    {
        public InputField emailInput;
        public Button sendButton;
        public GameObject progressSprite;

        public void InitWithEmail(string email)
        {
            emailInput.text = email;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Resets the busy state every time the window is shown, so a window that was closed
        /// mid-request reopens with the send button usable and no progress sprite.
        /// </summary>
        public void OnEnable()
        {
            progressSprite.SetActive(false);
            sendButton.interactable = true;
        }

        public void OnPressSend()
        {
            sendButton.interactable = false;
            progressSprite.SetActive(true);
            // The callback restores the controls and always shows a localized message. The window
            // closes only on success, so after a failure the address stays open for editing.
            PlayFabAccountCtrl.SendRecoverPasswordRequest(emailInput.text, (result, errorMessage, ignoreProcessError) =>
            {
                sendButton.interactable = true;
                progressSprite.SetActive(false);
                string informMessage = result ? Localization.Get("login_recovery_email_success_message") : Localization.Get("login_recovery_email_failed_message");
                NotificationViewManager.ShowInfoWindow(informMessage);
                if(result)
                {
                    gameObject.SetActive(false);
                }
            });
        }
        
        public void OnPressCancel()
        {
            gameObject.SetActive(false);
        }
    }
}
