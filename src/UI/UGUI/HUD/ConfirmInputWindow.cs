/*
 * A pop-up that reports a yes or no answer and a string to one callback: ConfigureInputWindow
 * stores the callback, Show opens the window and clears the field, and OnConfirm or OnDecline
 * reports the outcome and then hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.HUD
{
    public class ConfirmInputWindow : MonoBehaviour
    {
        public delegate void OnConfirmInput(bool confirm, string value);

        public Text confirmInputLabel;
        public InputField input;

        private OnConfirmInput onConfirm;

        public void OnConfirm()
        {
            if (onConfirm != null)
            {
                // The value passed is input.text, the text the user typed.
                onConfirm(true, input.text);
            }

            gameObject.SetActive(false);
        }

        public void OnDecline()
        {
            if (onConfirm != null)
            {
                // Declining reports false together with the label's text, not what was typed.
                onConfirm(false, confirmInputLabel.text);
            }

            gameObject.SetActive(false);
        }

        public void ConfigureInputWindow(OnConfirmInput onConfirmDelegate)
        {
            onConfirm = onConfirmDelegate;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            input.text = null;
        }
    }
}
