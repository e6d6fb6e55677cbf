/*
 * Fills one row of a leaderboard from a PlayFab leaderboard entry, applying an offset to its
 * position and showing it one-based. Rank and the second rating value are both decoded from the
 * entry's single statistic value. The local player's row gets the highlight color and, when an old
 * position is given, an up or down marker.
 */
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace Assets.Scripts.UI.ResultScreen
{
	public class UIRankRatingEntryHandler : MonoBehaviour
	{
		public Text nameLabel;
		public Text positionLabel;
		public Text rankLabel;
		public Text winRatioLabel;
		public Color localPlayerColor;

		public Text positionChangeLabel;
		public GameObject positiveChangeSprite;
		public GameObject negativeChangeSprite;


		public void Load(PlayerLeaderboardEntry entry, int oldPosition = -1, int possitionCorrector = 0)
		{
			// possitionCorrector shifts the zero-based board position, for example when the list
			// is a slice of a longer board.
			int correctedPosition = entry.Position + possitionCorrector;
			if (positiveChangeSprite != null)
			{
				positiveChangeSprite.SetActive(false);
			}
			if (negativeChangeSprite != null)
			{
				negativeChangeSprite.SetActive(false);
			}

			if (nameLabel != null)
			{
				nameLabel.text = entry.DisplayName;
			}
			if (positionLabel != null)
			{
				positionLabel.text = (correctedPosition + 1).ToString();
			}

			// Prefixes the name with the position padded to 15 digits, for example 7 becomes
			// 000000000000007, so sorting rows by name orders them by position.
			gameObject.name = correctedPosition.ToString("000000000000000") + gameObject.name;
			if (rankLabel != null)
			{
				rankLabel.text = UIRankTools.DeserializeRank(entry.StatValue);
			}
			if (winRatioLabel != null)
			{
				winRatioLabel.text = UIRankTools.DeserializeMMR(entry.StatValue);
			}

			if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
			{
				if (nameLabel != null)
				{
					nameLabel.color = localPlayerColor;
				}
				if (positionLabel != null)
				{
					positionLabel.color = localPlayerColor;
				}
				if (rankLabel != null)
				{
					rankLabel.color = localPlayerColor;
				}
				if (winRatioLabel != null)
				{
					winRatioLabel.color = localPlayerColor;
				}

				// A negative oldPosition, the default, shows no change marker. Lower positions are
				// better, so old 5 and new 3 shows the positive marker; an unchanged position
				// shows neither.
				if(oldPosition >= 0)
				{
					if (oldPosition > correctedPosition && positiveChangeSprite != null)
					{
						positiveChangeSprite.SetActive(true);
					}
					else if (oldPosition < correctedPosition && negativeChangeSprite != null)
					{
						negativeChangeSprite.SetActive(true);
					}
				}


			}
		}
	}
}
