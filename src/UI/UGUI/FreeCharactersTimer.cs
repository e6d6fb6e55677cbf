/*
 * Shows the time left until the free hero rotation switches, computed each frame from the rotation
 * controller's switch time and the PlayFab server clock. When the time runs out, it shows the
 * loading object, forces a new rotation request and, if disableOnEnd is set, disables its own
 * GameObject. The loading object is hidden again when the controller reports that a rotation was
 * received.
 */
using System;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Скрипт на таймере времени, когда спадает бесплатный ротейшн героев.
    /// </summary>
    public class FreeCharactersTimer : MonoBehaviour
    {
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private GameObject loadingObject;
        [SerializeField]
        private bool disableOnEnd = true;

        private void Awake()
        {
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += DisableLoadingObject;
        }

        private void OnDestroy()
        {
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= DisableLoadingObject;
        }

        private DateTime FinishTime => PlayFabHeroRotationCtrl.Instance.TimeToSwitchRotation;


        private void Update()
        {
            // Negative once the server time passes the switch time; exactly zero still counts as
            // running.
            var rest = FinishTime - PlayFabCtrl.ServerTime;

            if (rest.TotalSeconds < 0)
            {
                if (loadingObject != null)
                {
                    loadingObject.SetActive(true);
                }

                PlayFabHeroRotationCtrl.Instance.ForceRequireRotation();

                // Disabling the GameObject stops Update, so the request is forced once;
                // re-enabling it resumes the countdown.
                if (disableOnEnd)
                {
                    gameObject.SetActive(false);
                }

                return;
            }

            // The text changes only while time remains, so after expiry it keeps its last value.
            timerText.text = StringFormatHelper.TimeSpanForGay(rest, false, 2);
        }

        private void DisableLoadingObject()
        {
            if (loadingObject != null)
            {
                loadingObject.SetActive(false);
            }
        }
    }
}
