/*
 * Shows how many won battles the player still needs to reach the next level, using the experience
 * per won match from the config. Awake computes it once the config has been read.
 */
using Core.Shared.GameLogic.Configs;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;
using UI.ResultScreen;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIBattlesLeftHandler : MonoBehaviour
	{
		[SerializeField]
		private FinishGameBonusesConfig finishGameBonusesConfig;

		private int expForOneBattle;
		
		[SerializeField] private GameObject container;

		[SerializeField] private Text battlesLeftCount;

		public void SetCurrentBattlesCount()
		{
			// The target is the table entry at current level + 1, or one further if this match
			// levelled up, in which case the experience counts from 0. The index is clamped to the
			// table, and the counter is hidden at max level.
			int level = PlayFabUserInfoCtrl.currentLevel + 1;

			int exp = PlayFabUserInfoCtrl.GetCurrency("EX") + FinishGameInfoContainer.TotalExperience;
			if(FinishGameInfoContainer.LevelUp)
			{
				level++;
				exp = 0;
			}

			level = Mathf.Clamp(level, 0, LevelingSystem.Levels.Count - 1);
			if(level >= PlayFabUserInfoCtrl.maxLevel)
			{
				container.SetActive(false);
				return;
			}

			int expNeeder = LevelingSystem.Levels[level] - exp;

			// Integer division rounded up, e.g. 250 needed at 100 per win shows 3.
			int battlesLeft = (expNeeder + expForOneBattle - 1) / expForOneBattle;

			battlesLeftCount.text = battlesLeft.ToString();
		}

		/// <summary>
		/// If the config is missing, the per-win experience stays 0 and the count is never
		/// computed.
		/// </summary>
		void Awake()
		{
			if (finishGameBonusesConfig == null)
			{
				UnityEngine.Debug.LogError("FinishGameBonusesConfig is null!");
				return;
			}

			expForOneBattle = finishGameBonusesConfig.WinMatchExperience;

			SetCurrentBattlesCount();
		}
	}
}
