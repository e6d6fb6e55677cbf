/*
 * Shows tournament and stream notices in the social area. UpdateShowing, called on enable, shows
 * the streams block when a valid stream exists. It shows the tournament block only while a
 * tournament exists and its end date has not passed. Update refreshes the tournament timer every
 * frame while that block is active.
 */
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SocialWarningsCtrl : MonoBehaviour
    {
        public GameObject tourneyContent;
        public GameObject tournamentPanel;
        public Text tourneyTimer;
        public Text tournayTitle;

        public GameObject streamsContent;

        private void OnEnable()
        {
            UpdateShowing();
        }

        public void ShowTournament()
        {
            tournamentPanel.SetActive(true);
        }

        private void Update()
        {
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (tourneyContent.activeSelf)
            {
                if (PlayFabTitleNewsCtrl.tournament == null)
                {
                    return;
                }
                // Counts down to the start date. A positive remainder is formatted as time; once
                // the start time is reached, "Live!" is shown.
                var timeLeft = PlayFabTitleNewsCtrl.tournament.startingDate - PlayFabCtrl.ServerTime;
                tourneyTimer.text = timeLeft.TotalSeconds > 0 ? StringFormatHelper.TimeSpanForGay(timeLeft, false) : "Live!";
            }
        }

        public void UpdateShowing()
        {
            ShowStreams(PlayFabTitleNewsCtrl.HasSomeValidStream());

            if (PlayFabTitleNewsCtrl.tournament == null)
            {
                ShowTourney(false);
                return;
            }

            // Visibility uses the end date while the timer uses the start date, so between start
            // and end the block stays visible and reads "Live!". Once the end date passes, the
            // block is hidden only when UpdateShowing runs again.
            var timeLeft = PlayFabTitleNewsCtrl.tournament.endDate - PlayFabCtrl.ServerTime;

            if (timeLeft.TotalSeconds < 0)
            {
                ShowTourney(false);
                return;
            }

            ShowTourney(true);
            tournayTitle.text = PlayFabTitleNewsCtrl.tournament.mutchTitle;
            UpdateTimer();
        }

        /// <summary>
        /// SetActive is called only when the state actually changes.
        /// </summary>
        private void ShowTourney(bool value)
        {
            if (tourneyContent.activeSelf == value)
            {
                return;
            }
            tourneyContent.SetActive(value);
        }

        private void ShowStreams(bool value)
        {
            if (streamsContent.activeSelf == value)
            {
                return;
            }
            streamsContent.SetActive(value);
        }
    }
}
