/*
 * When enabled, shows how many whole days remain in the current season, clamped at zero, or hides
 * that label when no end date is known. A background tap closes the panel.
 */
using SolleTia.BackEnd;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class SeasonRewardPanel : MonoBehaviour
    {
        [SerializeField]
        public Text commonInfoLabel;

        [SerializeField]
        public Text remainingTimeLabel;

        public void OnEnable()
        {
            var seasonEndDate = PlayFabSeasonCtrl.CurrentSeasonEndDate();
            if (seasonEndDate != DateTime.MinValue)
            {
                // The cast truncates toward zero, so 2.9 days left shows as 2.
                int remainingDays = (int)(seasonEndDate - DateTime.Now).TotalDays;
                if (remainingDays < 0)
                    remainingDays = 0;
                remainingTimeLabel.text = string.Format(Localization.Get("statistics_screen_season_remaining_time_label"), remainingDays);
            }
            else
            {
                remainingTimeLabel.gameObject.SetActive(false);
            }
        }

        public void OnTapBackground ()
        {
            gameObject.SetActive(false);
        }
    }
}
