/*
 * Fills the death match results panel with a rich-text summary and with kill bars fed by each
 * team's water counts. The summary names the winning side, gives the goal line, and reports the
 * win or loss. The string color fields go into rich-text color tags, while the Color fields tint
 * the kill bars.
 */
using System.Text;
using SolleTia.BackEnd;
using Core;
using static Core.Client;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.DeathMatch;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen.GameResults
{
    public class GameResultDeathMatch : GameResultsBase
    {
        [SerializeField] private GameResultKillsHandler killsHandler;
        
        
        [SerializeField] private Text infoText;
        [SerializeField] private Color color0;
        [SerializeField] private string colorT0;
        [SerializeField] private Color color1;
        [SerializeField] private string colorT1;
        
        
        public override void Show()
        {
            // base.Show runs first, so ShowAdditiveInfo has filled the kill bars before the text
            // is built.
            base.Show();
            ShowText();
        }
        
        private void ShowText()
        {
            if (infoText == null)
            {
                return;
            }
            
            StringBuilder infoTextBuilder = new StringBuilder();

            Team userTeam = Game.Data.Users.GetCurrent().InGameUserModel.Team;
            
            // The first line takes the winner's color: the local team's color on a win, the
            // opposing team's color on a loss.
            if (Game.Data.ModeData.SessionFinisher.IsGameWinned)
            {
                infoTextBuilder.Append("<color=")
                    .Append(userTeam.Equals(Team.Team0) ? colorT0 : colorT1).Append(">")
                    .Append(Localization.Get("finish_board_your_team")).Append("</color>\n");
            }
            else
            {
                infoTextBuilder.Append("<color=")
                    .Append(userTeam.Equals(Team.Team0) ? colorT1 : colorT0).Append(">")
                    .Append(Localization.Get("finish_board_enemy_team")).Append("</color>\n");
            }

            // Assumes the current mode is a DeathMatchMode; otherwise the as-cast gives null and
            // the next line throws.
            var deathmatchMode = Game.Data.ModeData as DeathMatchMode;
            var waterController = deathmatchMode.WaterController;
            // The localized format string receives the leader's water count as its first argument.
            infoTextBuilder.AppendFormat(Localization.Get("finish_board_kill_opponents"),waterController.LeaderWaterCount).AppendLine();
            // The closing win or loss line always uses the local team's color.
            infoTextBuilder.Append("<color=").Append(userTeam.Equals(Team.Team0) ? colorT0 : colorT1).Append(">")
                .Append(Game.Data.ModeData.SessionFinisher.IsGameWinned ?
                      Localization.Get("finish_board_you_won") :Localization.Get("finish_board_you_lost"));
            infoTextBuilder.Append("</color>");
            
            infoText.text = infoTextBuilder.ToString();
        }

        /// <summary>
        /// Called from base Show; it does nothing without an assigned kills handler, and it passes
        /// the team 0 and team 1 water counts as the kill counts.
        /// </summary>
        protected override void ShowAdditiveInfo()
        {
            if (killsHandler != null)
            {
                var deathmatchMode = Game.Data.ModeData as DeathMatchMode;
                var waterController = deathmatchMode.WaterController;
                killsHandler.ShowResults(waterController.Team0WaterCount, color0, waterController.Team1WaterCount, color1);
            }
        }
        

    }
}
