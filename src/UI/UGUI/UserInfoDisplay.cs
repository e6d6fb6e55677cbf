
/*
 * Shows the player's name and level on a panel and keeps them current from login, name-change and
 * read-only-data events. Awake subscribes to those events and stores this component in a static
 * instance, which the static Show uses to toggle the panel. OnDestroy unsubscribes and clears the
 * instance, so Show does nothing once it is destroyed.
 */
using SolleTia.BackEnd;

using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class UserInfoDisplay : MonoBehaviour
    {
        private static UserInfoDisplay instance;

        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private Text nameText;

        [SerializeField]
        private Text levelValueText;

        public static void Show(bool value)
        {
            if (instance == null) return;

            instance.panel.SetActive(value);
        }

        private void Awake()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;
            PlayFabUserNameCtrl.onChangeName += OnChangeName;
            PlayFabLoginCtrl.onLogOut += OnLogOut;

            instance = this;

            SetBasicInfo();
        }

        private void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateReadOnlyData -= OnUpdateReadOnlyData;
            PlayFabUserNameCtrl.onChangeName -= OnChangeName;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;

            instance = null;
        }

        private void OnLogOut()
        {
            // On logout both texts are blanked until new data arrives.
            nameText.text = string.Empty;
            levelValueText.text = string.Empty;
        }

        private void OnChangeName(string changedName)
        {
            nameText.text = changedName;
        }

        private void OnUpdateReadOnlyData()
        {
            // The stored level is zero-based and is shown one-based; for example, a currentLevel
            // of 4 shows 5.
            levelValueText.text = (PlayFabUserInfoCtrl.currentLevel + 1).ToString();
        }

        private void SetBasicInfo()
        {
            nameText.text = PlayFabCtrl.UserName;
            levelValueText.text = (PlayFabUserInfoCtrl.currentLevel + 1).ToString();
        }
    }
}
