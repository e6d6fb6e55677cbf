/*
 * Asset holding end-of-match reward tuning; the methods shown here use only its detail figures.
 * Each detail method first computes a pool from rang and match type. It then splits the pool into
 * a personal share scaled by percentDamage and a fixed team share, and each variant scales that
 * sum by one coefficient. Every step truncates to an int, so small results can drop to zero.
 */
using System;
using Core.Matchmaking;
using Core.Shared.GameLogic.SessionFinisher;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Configs
{
    [CreateAssetMenu(fileName = "FinishGameBonusesConfig", menuName = "Configs/OtherConfigs/FinishGameBonusesConfig")]
    [Serializable]
    public class FinishGameBonusesConfig : ScriptableObject
	{
        [SerializeField]
		[Header("Limits")]
        public int MinExperience;

        [SerializeField]
        public int MaxExperience;

        [SerializeField]
		[Header("Match bonuses")]
        public int WinMatchExperience;

        [SerializeField]
        public int LoseMatchExperience;

        [SerializeField]
        [Header("Premium coefficients")]
        public float PremiumExpCoefficient;

        [SerializeField]
        public float PremiumDetailsCoefficient;

        [SerializeField]
        [Header("Best player coefficients")]
        public float BestPlayerExpCoefficient;

        [SerializeField]
        public float BestPlayerDetailsCoefficient;

        [SerializeField]
        [Header("Friend match coefficients")]
        public float FriendMatchExpCoefficient;

        [SerializeField]
        public float FriendMatchDetailsCoefficient;

        [SerializeField]
        [Header("Advertisement coefficients")]
        public float AdsExpCoefficient;

        [SerializeField]
        public float AdsDetailsCoefficientWin;

        [SerializeField]
        public float AdsDetailsCoefficientLose;

        [SerializeField]
        [Header("First match coefficients")]
        public float FirstMatchExpCoefficient;

        [SerializeField]
        public float FirstMatchDetailsCoefficient;

        [SerializeField]
        [Header("Custom Game coefficients")]
        public float CustomGameExpCoefficient;

        [SerializeField]
        public float CustomGameDetailsCoefficient;

        [SerializeField]
        [Header("CoefficientForDamage")]
        public float CoefficientForDeathMatch;
        [SerializeField]
        public float CoefficientForCaptured;



        [SerializeField]
        [Header("TotalBank")]
        public int TotalBankDetailsForDeathMatch;
        [SerializeField]
        public int TotalBankDetailsForCaptured;


           
        /// <summary>
        /// The personal part is the pool times percentDamage. The team part is 0.3 of the pool when
        /// winTeam is true, otherwise 0.2, divided by 8 for Captured or by 6 for any other type.
        /// For example, a pool of 251 with percentDamage 0.4 in a won Captured match gives 100 + 9
        /// = 109.
        /// </summary>
        public int GetDetailsMatchBonuses(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        float totalDetails = GetTotalDetails(rang, matchType);
	        int personalBonus = (int)(totalDetails * percentDamage);
	        var teamBonus = (int)(((winTeam) ? (totalDetails) * 0.3 / ((matchType == MatchType.Captured) ? 8 : 6) : totalDetails * 0.2 / ((matchType == MatchType.Captured) ? 8 : 6)));
	        return (personalBonus + teamBonus);
        }

        /// <summary>
        /// Scales the match bonus by the win or lose ads coefficient; 109 with a coefficient of 1.5
        /// gives 163.
        /// </summary>
        public int GetGetailsAds(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        int detailsMatchBonuses = GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam);
	        float currentCoeff = (winTeam) ? AdsDetailsCoefficientWin : AdsDetailsCoefficientLose;

	        return (int)(detailsMatchBonuses * currentCoeff);
        }

        /// <summary>
        /// This method and the next three each recompute the match bonus and multiply it by their
        /// own coefficient, then truncate the product.
        /// </summary>
        public int GetDetailsBestPlayer(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        return (int)(GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam) * BestPlayerDetailsCoefficient);
        }

        public int GetDetailsFirstMatch(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        return (int)(GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam) * FirstMatchDetailsCoefficient);
        }

        public int GetDetailsFriendMatch(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        return (int)(GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam) * FriendMatchDetailsCoefficient);
        }

        public int GetDetailsPremium(int rang, float percentDamage, MatchType matchType, bool winTeam)
        {
	        return (int)(GetDetailsMatchBonuses(rang, percentDamage, matchType, winTeam) * PremiumDetailsCoefficient);
        }

        /// <summary>
        /// Any match type other than Captured uses the death match bank and coefficient.
        /// </summary>
        private float GetTotalDetails(int rang, MatchType matchType)
        {
	        int totalBank = matchType == MatchType.Captured ? TotalBankDetailsForCaptured : TotalBankDetailsForDeathMatch;
	        float coefficientDamage = matchType == MatchType.Captured ? CoefficientForCaptured : CoefficientForDeathMatch;

	        // The exponent grows linearly with rang: it is 1 at rang 1 and equals the coefficient
	        // at rang 26. For example, bank 100, coefficient 1.5 and rang 11 give 1 + 10 * 0.5 /
	        // 25 = 1.2, and 100^1.2 ≈ 251.
	        float medCoef = 1 + (rang - 1) * (coefficientDamage - 1) / 25;
	        double detailsMatchBonuses = Math.Pow(totalBank, medCoef);

	        // The result is truncated to a whole number but returned as a float.
	        return (int)detailsMatchBonuses;
        }
	}
}
