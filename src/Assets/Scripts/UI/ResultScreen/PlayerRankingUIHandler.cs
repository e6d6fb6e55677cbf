/*
 * Fills one leaderboard row for the current player with two stacked positions and an up or down
 * arrow. On a win, the upper text shows the new position in the highlight colour and the lower
 * text the old one; on a loss the two swap, so the new position always has the highlight colour.
 * Entries for other players leave the row unchanged.
 */
using UnityEngine;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
	public class PlayerRankingUIHandler : MonoBehaviour
	{
		[SerializeField]
		[Header("Settings")]
		protected Color playerNewRankingColor;
		[SerializeField]
		protected Color playerOldRankingColor;

		[SerializeField]
		[Header("UI elements")]
		protected UnityEngine.UI.Text upRankingPositionText;
		[SerializeField]
		protected UnityEngine.UI.Text downRankingPositionText;
		[SerializeField]
		protected GameObject rankUpArrowImage;
		[SerializeField]
		protected GameObject rankDownArrowImage;

		public void InitializeWithEntryData(PlayerLeaderboardEntry entry, int oldPosition, bool isWon, int possitionCorrector = 0)
		{
			if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
			{
				int newPosition = entry.Position + possitionCorrector;

                rankUpArrowImage.SetActive(false);
				rankDownArrowImage.SetActive(false);

                this.upRankingPositionText.color = isWon ? playerNewRankingColor : playerOldRankingColor;
				this.downRankingPositionText.color = !isWon ? playerNewRankingColor : playerOldRankingColor;

                rankUpArrowImage.SetActive(isWon);
				rankDownArrowImage.SetActive(!isWon);

				// Positions are shown one-based: entry.Position 4 and an old position of 9 after a
				// win show 5 above and 10 below.
				this.upRankingPositionText.text = isWon ? (newPosition + 1).ToString() : (oldPosition + 1).ToString();
				this.downRankingPositionText.text = !isWon ? (newPosition + 1).ToString() : (oldPosition + 1).ToString();
			}
		}
	}
}
