using Core;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel component that handle the logic exeucted on profile panel change name tab
/// </summary>
public class ChangeNameTabPanel : MonoBehaviour
{
    #region SerializedObjects

    [SerializeField] [Header("UI")] protected InputField userNameInput;

    [SerializeField] protected GameObject progressAnimation;

    [SerializeField] protected Button changeNameButton;

    [SerializeField] protected GameObject priceInfoHolder;

    [SerializeField] protected Text priceLabel;

    [SerializeField] protected GameObject freePriceLabel;

    #endregion

    #region PublicMethods

    /// <summary>
    /// Set initial panel data and behavior
    /// </summary>
    public void Initialize()
    {
        // The first name change is free; any later change costs changeNamePrice.
        bool changeNameFree = PlayFabUserNameCtrl.ChangeNameCount == 0;

        ConfigureUI(changeNameFree);
    }

    #endregion

    #region UIEvents

    /// <summary>
    /// Executed over name input field change event
    /// </summary>
    public void OnNameFieldChange()
    {
        // Cleans the text as it is typed so the field only ever holds the accepted characters.
        userNameInput.text = PlayFabUtilities.ClearOutName(userNameInput.text);
    }

    /// <summary>
    /// Executed over change name sbutton clicked event
    /// </summary>
    public void OnPressChangeNameButton()
    {

        // Cleaned again because the field text can be set without passing through the change
        // event.
        string validName = PlayFabUtilities.ClearOutName(userNameInput.text);

        if (ValidateName(validName))
        {
            // Throws if the changeNamePrice title data key is missing or not an integer.
            int changeNamePrice = int.Parse(PlayFabTitleDataCtrl.TitleData["changeNamePrice"]);
            int mo = PlayFabUserInfoCtrl.GetCurrency("MO");

            // Allowed when the change is free or the MO balance covers the price, e.g. price 100
            // with 150 MO passes.
            bool newNameAllowed = (PlayFabUserNameCtrl.ChangeNameCount == 0) || (changeNamePrice <= mo);
            if (newNameAllowed)
            {
                progressAnimation.SetActive(true);
                // The button stays disabled until the callback, which blocks a second request
                // while one is pending.
                changeNameButton.interactable = false;
                PlayFabUserNameCtrl.ChangeDisplayName(validName, ChangeNameCallback);
            }
            else
            {
                NotificationViewManager.ShowErrorWindow(Localization.Get("change_name_not_enough_bills"));
            }
        }
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Handle change display name logic result
    /// </summary>
    /// <param name="result">Operation result</param>
    /// <param name="ErrorMessage">error message if operation is not succeded</param>
    /// <param name="ignoreShowAlert">Boolean for ignore alert</param>
    protected void ChangeNameCallback(bool result, string ErrorMessage, bool ignoreShowAlert = false)
    {
        // The button and progress state are restored whether the change worked or failed.
        progressAnimation.SetActive(false);
        changeNameButton.interactable = true;
        
        if (result)
        {
            NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_success"), null,
                (alertResult => { ConfigureUI(false); }));
        }
        else
        {
            NotificationViewManager.ShowErrorWindow(ErrorMessage);
        }
    }

    /// <summary>
    ///  Check if the name introduced is valid
    /// </summary>
    /// <param name="name">Name introduced</param>
    /// <returns>true if name is valid</returns>
    private bool ValidateName(string name)
    {
        bool valid = true;

        // Rejects the current name before the length check.
        if (PlayFabCtrl.UserName.Equals(name))
        {
            NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_same_name"));
            valid = false;
        }
        else if (name.Length < MINIMUM_NAME_LENGTH || name.Length > MAXIMUM_NAME_LENGTH)
        {
            NotificationViewManager.ShowInfoWindow(Localization.Get("change_name_wrong_length"));
            valid = false;
        }

        return valid;
    }

    /// <summary>
    /// Configuyre UI for show or hide free name change text
    /// </summary>
    /// <param name="freeChangeAvailable">freeChangeAvailable bool value</param>
    private void ConfigureUI(bool freeChangeAvailable)
    {
        progressAnimation.SetActive(false);
        changeNameButton.interactable = true;
        // Shows the title data price text as is, without parsing it.
        priceLabel.text = PlayFabTitleDataCtrl.TitleData["changeNamePrice"];

        freePriceLabel.SetActive(freeChangeAvailable);
        priceInfoHolder.SetActive(!freeChangeAvailable);
    }

    #endregion

    #region PrivateConstants

    private static int MAXIMUM_NAME_LENGTH = 20;

    private static int MINIMUM_NAME_LENGTH = 3;

    #endregion
}
