/*
 * Collects an email and a password pair, checks them locally, then asks the backend to attach a
 * login to the current account under a generated user name. Each failed check writes a localized
 * message to the error label and stops. Only a valid form disables the create button and shows the
 * progress sprite until the backend callback restores them. The result goes out through the create
 * delegate; cancelling hides the panel and raises the close delegate.
 */
using SolleTia.BackEnd;
using UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Panel component for handle logic and UI events over create SolleTia account action 
/// </summary>
public class CreateSolleTiaAccPanel : MonoBehaviour
{
    #region CallBacks

    /// <summary>
    /// Create account delegate
    /// </summary>
    public delegate void OnCreateAction(bool result, string errorMessage);

    /// <summary>
    /// Receives the backend result and error message; when null, the result is dropped.
    /// </summary>
    public OnCreateAction onAccountCreateDelegate;

    /// <summary>
    /// panel close delegate
    /// </summary>
    public delegate void OnClose();

    public OnClose onCloseDelegate;

    #endregion

    #region SerializedObjects

    public GameObject addUsernamePasswordPanel;

    public GameObject progressSprite;

    public InputField emailInput;

    public InputField passwordInput;

    public InputField confirmPasswordInput;

    public Text wrongDataLabel;

    public Button createButton;

    #endregion

    #region MonoBehaviourEvents

    /// <summary>
    /// On Enable MonoBehaviour event
    /// </summary>
    public void OnEnable()
    {
        // Resets the form on every show, so earlier input and errors never carry over.
        progressSprite.SetActive(false);
        emailInput.text = null;
        passwordInput.text = null;
        confirmPasswordInput.text = null;
        wrongDataLabel.text = string.Empty;
    }

    #endregion

    #region UIEvents

    /// <summary>
    /// Confirm username button press event
    /// </summary>
    public void OnConfirmUsernameBtnPressed()
    {
        string email = emailInput.text.Trim();
        string password = passwordInput.text.Trim();
        string confirmPassword = confirmPasswordInput.text.Trim();

        // Inputs are trimmed first, so spaces alone count as empty; the only email format check is
        // an at sign.
        if (string.IsNullOrEmpty(email) || (!email.Contains("@")))
        {
            wrongDataLabel.text = Localization.Get("account_creation_wrong_email_error_msg");
            return;
        }

        // Length counts trimmed characters, so "  abc12 " has five and is rejected.
        if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(confirmPassword) || password.Length < 6)
        {
            wrongDataLabel.text = Localization.Get("account_creation_short_password_error_msg");
            return;
        }


        if (!password.Equals(confirmPassword))
        {
            wrongDataLabel.text = Localization.Get("account_creation_different_password_error_msg");
            return;
        }

        // The prefix "user" plus 16 random characters gives a 20-character name.
        string randomUserName = CreateRandomUsername("user", 20);

        createButton.interactable = false;
        wrongDataLabel.text = string.Empty;
        progressSprite.SetActive(true);

        PlayFabAccountCtrl
            .AddPlayFabAccountToAccount(randomUserName, email ,password, 
                (bool result, string errorMessage, bool ignoreProcessError) =>
                {
                    // Runs whether or not the call succeeded; the third callback argument is not
                    // used.
                    createButton.interactable = true;
                    progressSprite.SetActive(false);

                    if (onAccountCreateDelegate != null)
                    {
                        onAccountCreateDelegate(result, errorMessage);
                    }

                });
    }

    /// <summary>
    /// Cancel username button press event
    /// </summary>
    public void OnCancelUsernameBtnPressed()
    {
        gameObject.SetActive(false);

        if (onCloseDelegate != null)
        {
            onCloseDelegate();
        }
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Generates a random string for username with given prefix
    /// </summary>
    /// <param name="prefix">Given prefix</param>
    /// <param name="maxLength">Total length</param>
    /// <returns></returns>
    private static string CreateRandomUsername(string prefix, int maxLength)
    {
        // Draws one random byte at a time and keeps only ASCII letters and digits until the
        // builder reaches maxLength; a prefix already that long is returned unchanged.
        StringBuilder builder = new StringBuilder(prefix);
        RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();

        byte[] randomBytes = new byte[1];
        while (builder.Length < maxLength)
        {
            provider.GetBytes(randomBytes);
            char c = (char)randomBytes[0];
            if (!char.IsDigit(c) && !char.IsLetter(c))
                continue;

            // Bytes above 127 map to Latin-1 characters, some of which char.IsLetter accepts, so
            // this keeps the name to ASCII.
            if (randomBytes[0] > 127)
                continue;

            builder.Append(c);
        }

        return builder.ToString();
    }

    #endregion
}
