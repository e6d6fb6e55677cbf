/*
 * Fills the capture-point results panel with a three-line rich-text summary. The first line names
 * the winning side in that side's color, the second says whether the local team captured every
 * point or should capture more, and the third gives the win or loss in the local team's color. The
 * color fields hold strings that go straight into rich-text color tags.
 */
using static Core.Client;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultsCapturePoints : GameResultsBase
    {
        [SerializeField] private Text infoText;

        [SerializeField]
        private string colorT0;
        [SerializeField]
        private string colorT1;
        [SerializeField]
        private string endingColor;

        public override void Show()
        {
            // The text is built after base.Show has started the animation and shown the map.
            base.Show();
            ShowText();
        }
        
        private void ShowText()
        {
            if (infoText == null)
            {
                return;
            }
            string infoTextValue = string.Empty;
            
            // On a win the line takes the local team's color, on a loss the opposing team's, since
            // the line names the winner.
            if (Game.Data.ModeData.SessionFinisher.IsGameWinned)
            {
                infoTextValue += "<color=" + (Game.Data.Users.GetCurrent().InGameUserModel.Team.Equals(Core.Team.Team0) ? colorT0 : colorT1) + ">";

                infoTextValue += Localization.Get("finish_board_your_team");
                infoTextValue += "</color>";
                infoTextValue += "\n";
            }
            else
            {
                infoTextValue += "<color=" + (Game.Data.Users.GetCurrent().InGameUserModel.Team.Equals(Core.Team.Team0) ? colorT1 : colorT0) + ">";

                infoTextValue += Localization.Get("finish_board_enemy_team");
                infoTextValue += "</color>";
                infoTextValue += "\n";
            }

            // The capture check uses the local team whether the match was won or lost.
            bool isAllPointsCaptured = IsAllPointsAreCapturedByTeam(Game.Data.Users.GetCurrent().InGameUserModel.Team);
            if (isAllPointsCaptured)
            {
                infoTextValue += Localization.Get("finish_board_capture_all_wp");
                infoTextValue += "\n";
            }
            else
            {
                infoTextValue += Localization.Get("finish_board_capture_more_wp");
                infoTextValue += "\n";
            }

            infoTextValue += "<color=" +
                             (Game.Data.Users.GetCurrent().InGameUserModel.Team.Equals(Core.Team.Team0) ? colorT0 : colorT1) + ">";

            if (Game.Data.ModeData.SessionFinisher.IsGameWinned)
            {
                infoTextValue += Localization.Get("finish_board_you_won");
            }
            else
            {
                infoTextValue += Localization.Get("finish_board_you_lost");
            }
            infoTextValue += "</color>";

            infoText.text = infoTextValue;
        }

        /// <summary>
        /// True only when every capturable point is captured and owned by the given team; the first
        /// uncaptured or foreign-owned point returns false, and an empty point list gives true.
        /// </summary>
        public bool IsAllPointsAreCapturedByTeam(Core.Team userTeam)
        {
            foreach (var aspect in Game.Data.ModeData.CapturablePointsAspects)
            {
                if (aspect.IsCaptured)
                {
                    if (aspect.PointTeam.Equals(userTeam))
                    {
                        continue;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
