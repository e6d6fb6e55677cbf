/*
 * Holds the end-of-match bonuses read from the network. Experience and details are totalled only
 * for bonuses flagged as received. Deserialize reads a count, then per bonus a type byte,
 * experience, details and the received flag, and finally the minimum and maximum experience
 * limits. TotalExperience clamps the running sum to those limits. A static list of bonus types is
 * shared by all instances and cleared by ResetReceived. SetIsReceived uses it to report each
 * type's currency to Metrica at most once per session.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using Core.Metrica;
using System.Collections;
using System.Linq;

namespace Core.Shared.GameLogic.SessionFinisher
{
    /// <summary>
    /// Session bonuses container 
    /// </summary>
    public class FinishGameBonusesContainer : IEnumerable<FinishGameBonus>
    {
        private List<FinishGameBonus> finishGameBonuses = new List<FinishGameBonus>();

        private int minExperienceLimit;
        private int maxExperienceLimit;

        private int totalExperience;
        private int totalDetails;

        /// <summary>
        /// Example: a sum of 500 with limits 0 and 300 gives 300; before Deserialize both limits
        /// are 0, so the result is 0.
        /// </summary>
        public int TotalExperience => Mathf.Clamp(totalExperience, minExperienceLimit, maxExperienceLimit);

        /// <summary>
        /// Only the first matching bonus is used, even if several match.
        /// </summary>
        public int AdvertisementExperience => finishGameBonuses?.FirstOrDefault(bonus => bonus.IsAdvertisementBonus).Experience ?? 0;

        public int MatchDetails => finishGameBonuses?.FirstOrDefault(bonus => bonus.IsMatchBonus).Details ?? 0;

        public int AdvertisementDetails => finishGameBonuses?.FirstOrDefault(bonus => bonus.IsAdvertisementBonus).Details ?? 0;

        public int TotalDetails => totalDetails;

        public FinishGameBonus this[int index] => finishGameBonuses[index];

        public int Count => finishGameBonuses.Count;

        public bool ContainsBestPlayerBonus => finishGameBonuses.Exists(bonus => bonus.IsBestPlayerBonus);

        public void RemoveBonus(FinishGameBonus bonus)
        {
            finishGameBonuses.Remove(bonus);
        }

        public void DebugLog()
        {
            var types = string.Empty;
            foreach (var bonus in finishGameBonuses)
            {
                types += bonus.BonusType;
                types += ", ";
            }
            Debug.Log($"BONUSES: {types}");
        }

        private void AddBonus(FinishGameBonus finishGameBonus)
        {
            finishGameBonuses.Add(finishGameBonus);
            // Unreceived bonuses are still listed and enumerated but add nothing to the totals.
            if (finishGameBonus.Received)
            {
                AddTotalRewards(finishGameBonus);
                finishGameBonus.SubmitIsReceived();
            }
        }

        private void AddTotalRewards(FinishGameBonus bonus)
        {
            totalDetails += bonus.Details;
            totalExperience += bonus.Experience;
        }

        /// <summary>
        /// Static, so it spans every container until ResetReceived clears it.
        /// </summary>
        private static List<FinishGameBonusType> wasReceivedAtSession = new List<FinishGameBonusType>();

        public IEnumerator<FinishGameBonus> GetEnumerator()
        {
            foreach (var bonus in finishGameBonuses)
                yield return bonus;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Deserialize(NetworkReader reader)
        {
            var bonusCount = reader.ReadInt32();
            for (var i = 0; i < bonusCount; i++)
            {
                AddBonus(new FinishGameBonus
                {
                    BonusType = (FinishGameBonusType)reader.ReadByte(),
                    Experience = reader.ReadInt32(),
                    Details = reader.ReadInt32(),
                    Received = reader.ReadBoolean()
                });
            }

            // The limits follow all bonus entries in the stream, so this read order must match the
            // writer exactly.
            minExperienceLimit = reader.ReadInt32();
            maxExperienceLimit = reader.ReadInt32();
        }

        public static void ResetReceived()
        {
            wasReceivedAtSession.Clear();
        }

        public static void SetIsReceived(FinishGameBonus bonus)
        {
            // A type already reported is skipped entirely, and a bonus with zero details is
            // recorded without a report.
            if (wasReceivedAtSession.Contains(bonus.BonusType)) return;
            if (bonus.Details > 0)
            {
                Core.Metrica.Metrica.ReportEventSoftCurrency(bonus.Details, bonus.BonusType.ToString(), Core.Metrica.Metrica.CurrencyCategory.BATTLE, "Battle/Reward");
            }

            wasReceivedAtSession.Add(bonus.BonusType);
        }
    }
}
