/*
 * A row for one linked login type on the player's account. Given the account info, it shows the
 * service name, marks the row linked when the matching info field is present, and colours and
 * positions the label to match. It shows the link or unlink button accordingly and lets the owner
 * disable both while a request is running. Pressing the action invokes the onLink callback with
 * this row.
 */
using System;
using PlayFab.ClientModels;
using UnityEngine.UI;
using UnityEngine;

namespace UI.UGUI
{
    public class LinkedAccountUIHandler : MonoBehaviour
    {
        /// <summary>
        /// Receives the row that was pressed, so one handler can serve several rows.
        /// </summary>
        public delegate void OnLinkAction(LinkedAccountUIHandler handler);

        [Serializable]
        public enum LinkedAccountType
        {
            GameCenterAccount,
            GoogleAccount,
            VKAccount,
            iOsDeviceAccount,
            AndroidDeviceAccount,
            SolletiaAccount
        }

        /// <summary>
        /// Set in the inspector; it selects which account info field InitWithAccountInfo checks.
        /// </summary>
        public LinkedAccountType accountType = LinkedAccountType.GameCenterAccount;

        private bool isLinked = false;

        public Text accountLabel;
        public Text linkedStateLabel;
        public Button linkButton;
        public Button unlinkButton;
        public Color linkedColor;
        public Color unlinkedColor;
        public GameObject labelGroupObject;
        public Transform linkedPosition;
        public Transform unlinkedPosition;
        public OnLinkAction onLink;

        public bool isAccountLinked()
        {
            return isLinked;
        }

        public string AccountName()
        {
            return accountLabel.text;
        }

        public void InitWithAccountInfo(UserAccountInfo accountInfo)
        {
            // Missing account info hides the row entirely and leaves the state unchanged.
            if (accountInfo == null)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            switch (accountType)
            {
                case LinkedAccountType.AndroidDeviceAccount:
                    accountLabel.text = "Android device";
                    isLinked = (accountInfo.AndroidDeviceInfo != null);
                    break;
                case LinkedAccountType.GameCenterAccount:
                    accountLabel.text = "GameCenter";
                    isLinked = (accountInfo.GameCenterInfo != null);
                    break;
                case LinkedAccountType.GoogleAccount:
                    accountLabel.text = "Google+";
                    isLinked = (accountInfo.GoogleInfo != null);
                    break;
                case LinkedAccountType.iOsDeviceAccount:
                    accountLabel.text = "iOs device";
                    isLinked = (accountInfo.IosDeviceInfo != null);
                    break;
                case LinkedAccountType.SolletiaAccount:
                    accountLabel.text = "Wilds";
                    // This type counts as linked when a username exists, not when a platform info
                    // record does.
                    isLinked = accountInfo.Username != null;
                    break;
                case LinkedAccountType.VKAccount:
                    accountLabel.text = "VKontakte";
                    isLinked = (accountInfo.CustomIdInfo != null);
                    break;
                // An unknown type keeps the previous label and linked state.
                default:
                    break;
            }

            linkedStateLabel.gameObject.SetActive(isLinked);

            accountLabel.color = (isLinked) ? linkedColor : unlinkedColor;

            labelGroupObject.transform.localPosition = (isLinked) ? linkedPosition.localPosition : unlinkedPosition.localPosition;

            // Ending with false re-enables the buttons and shows only the one that fits the new
            // linked state.
            SetInProgressState(false);
        }

        public void LinkActionPressed()
        {
            // With no subscriber, the press does nothing.
            if (onLink != null)
            {
                onLink(this);
            }
        }

        /// <summary>
        /// True disables both buttons but keeps their visibility; false enables both and shows link
        /// when unlinked and unlink when linked.
        /// </summary>
        public void SetInProgressState(bool inProgressState)
        {
            if (inProgressState)
            {
                linkButton.interactable = false;
                unlinkButton.interactable = false;
            }
            else
            {
                linkButton.interactable = true;
                unlinkButton.interactable = true;
                linkButton.gameObject.SetActive(!isLinked);
                unlinkButton.gameObject.SetActive(isLinked);
            }
        }
    }
}
