/*
 * Tracks when a matchmaking penalty ends and stores it in PlayerPrefs as an invariant-culture
 * string, so the value survives restarts. The constructor restores the stored date, or uses
 * default(DateTime), which is never later than now. IsPunished compares the date with local time.
 * Leaving an unfinished game puts the end one minute ahead through the saving property setter.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace ClientMigration.PunishSystem
{
    public class MatchingPunishManager
    {
        private const string PenaltyDateKey = "PDK";
        private const float PenaltyDelayInSeconds = 60;

        private DateTime penaltyDate;

        public MatchingPunishManager()
        {
            penaltyDate = PlayerPrefs.HasKey(PenaltyDateKey) ? Convert.ToDateTime(PlayerPrefs.GetString(PenaltyDateKey), CultureInfo.InvariantCulture) : default(DateTime);
        }

        public bool IsPunished => penaltyDate > DateTime.Now;

        public DateTime PenaltyDate
        {
            get { return penaltyDate; }
            private set
            {
                penaltyDate = value;
                PlayerPrefs.SetString(PenaltyDateKey, penaltyDate.ToString(CultureInfo.InvariantCulture));
                
                Debug.LogError($"Set penalty date equals {penaltyDate}");
            }
        }

        public void SetPunishmentOnExitNotFinishedGame()
        {
            PenaltyDate = DateTime.Now.AddSeconds(PenaltyDelayInSeconds);
        }

        public void UpdatePenaltyDate(int elapsedSeconds)
        {
            // Writes the field rather than the property, so this new date is neither saved to
            // PlayerPrefs nor logged.
            penaltyDate = DateTime.Now.AddSeconds(elapsedSeconds);
        }
    }
}
