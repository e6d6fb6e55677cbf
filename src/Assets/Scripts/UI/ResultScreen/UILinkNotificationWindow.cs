/*
 * A window that shows a message with one of three button sets and reports the player's choice to
 * an optional callback. ShowWindow activates it, brings it in front of its siblings, picks the
 * buttons by WindowType and stores the callback. OnClickYes and OnClickCancel pass true or false
 * to the callback and hide the window, while OnClickOK hides it without calling back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
  public class UILinkNotificationWindow : MonoBehaviour
  {
    public enum WindowType
    {
      ConfirmAction,
      Notification,
      Error
    }

    /// <summary>
    /// Replaced on each ShowWindow call, so only the latest caller receives the answer.
    /// </summary>
    private Action<bool> onConfirmAction;

    public Text label;
    public GameObject confirmButton;
    public GameObject declineButton;
    public GameObject okButton;
    public GameObject closeButton;

    public void ShowWindow(WindowType type, string message, Action<bool> onConfirm = null)
    {
      gameObject.SetActive(true);
      var rTransform = GetComponent<RectTransform>();
      if (rTransform != null)
        rTransform.SetAsLastSibling();
      AdjustUIWindowType(type);
      label.text = message;
      onConfirmAction = onConfirm;
    }

    public void OnClickYes()
    {
      if (onConfirmAction != null)
        onConfirmAction(true);
      gameObject.SetActive(false);
    }

    public void OnClickCancel()
    {
      if (onConfirmAction != null)
        onConfirmAction(false);
      gameObject.SetActive(false);
    }

    public void OnClickOK()
    {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// ConfirmAction shows confirm, decline and close; Notification shows only OK; Error shows only
    /// close.
    /// </summary>
    private void AdjustUIWindowType(WindowType windowType)
    {
      switch (windowType)
      {
        case WindowType.ConfirmAction:
          confirmButton.SetActive(true);
          declineButton.SetActive(true);
          okButton.SetActive(false);
          closeButton.SetActive(true);
          break;
        case WindowType.Notification:
          confirmButton.SetActive(false);
          declineButton.SetActive(false);
          okButton.SetActive(true);
          closeButton.SetActive(false);
          break;
        case WindowType.Error:
          confirmButton.SetActive(false);
          declineButton.SetActive(false);
          okButton.SetActive(false);
          closeButton.SetActive(true);
          break;
      }
    }
  }
}
