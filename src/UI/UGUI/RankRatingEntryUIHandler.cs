/*
 * Fills one leaderboard row from a PlayerLeaderboardEntry. Load writes the name and the one-based
 * position, and decodes rank and MMR text from the packed StatValue. It also prefixes the
 * GameObject name with the zero-padded position and tints the local player's row. The static
 * decoders split one packed integer: the quotient by ten million gives the rank, and lower digits
 * give the ratio or MMR.
 */
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class RankRatingEntryUIHandler : MonoBehaviour
    {
        [SerializeField]
        public Text nameLabel;

        [SerializeField]
        public Text positionLabel;

        [SerializeField]
        public Text rankLabel;

        [SerializeField]
        public Text winRatioLabel;
        
        [SerializeField]
        public Color localPlayerColor;

        [SerializeField]
        public Text positionChangeLabel;
        [SerializeField]
        public GameObject positiveChangeSprite;
        [SerializeField]
        public GameObject negativeChangeSprite;

        /// <summary>
        /// Integer division by ten million picks the rank band, shown one-based: 34,000,000 gives
        /// 3, shown as "4". Quotients of 25 or more show "L".
        /// </summary>
        public static string DeserializeRank(int value)
        {
            var rank = value / 10000000;
            if (rank >= 25)
                return "L";

            return (rank + 1).ToString();
        }

        public static string DeserializeWinRatio(int value)
        {
            // Keeps the seven low digits and scales by ten thousand: 123456 gives 12.3456, shown
            // as "12.3456%".
            return ((value % 10000000) / (10000f)).ToString("###.0000") + "%";
        }

        public static string DeserializeMMR(int value)
        {
            // A zero stat is treated as never played, so the initial MMR is shown; otherwise the
            // six low digits are kept, so 34,001,520 gives "1520".
            return value == 0 ? PlayFabUserInfoCtrl.INITIAL_MMR.ToString() : (value % 1000000).ToString();
        }

        public void Load(PlayerLeaderboardEntry entry, int oldPosition = -1, int possitionCorrector = 0)
        {
            // The server position is zero-based; the corrector shifts it so that rows from a
            // differently offset list line up with the player's own lookup.
            var position = entry.Position + possitionCorrector;

            if (positiveChangeSprite != null)
                positiveChangeSprite.SetActive(false);
            if (negativeChangeSprite != null)
                negativeChangeSprite.SetActive(false);

            if (nameLabel != null)
                nameLabel.text = entry.DisplayName;
            if (positionLabel != null)
                positionLabel.text = (position + 1).ToString();
            // Fifteen-digit padding makes name order match numeric order: position 7 becomes
            // "000000000000007" followed by the old name.
            gameObject.name = position.ToString("000000000000000") + gameObject.name;
            if (rankLabel != null)
                rankLabel.text = DeserializeRank(entry.StatValue);
            if (winRatioLabel != null)
                winRatioLabel.text = DeserializeMMR(entry.StatValue);

            if (entry.PlayFabId == PlayFabCtrl.PlayFabId)
            {
                if (nameLabel != null)
                    nameLabel.color = localPlayerColor;
                if (positionLabel != null)
                    positionLabel.color = localPlayerColor;
                if (rankLabel != null)
                    rankLabel.color = localPlayerColor;
                if (winRatioLabel != null)
                    winRatioLabel.color = localPlayerColor;

                // A negative oldPosition (the default -1) means no comparison. A smaller number is
                // a better place, so a drop from 10 to 4 shows the positive sprite.
                if (oldPosition >= 0)
                {
                    if (oldPosition > position && positiveChangeSprite != null)
                        positiveChangeSprite.SetActive(true);
                    else if (oldPosition < position && negativeChangeSprite != null)
                        negativeChangeSprite.SetActive(true);
                }
            }
        }
    }
}
