/*
 * Adds a rich-text summary in infoText on top of the base result view: a team line, a line saying
 * that team lost all its water, and a win or loss line in the local team's colour. colorT0 and
 * colorT1 are inserted as they are into Unity color tags, so they must be values those tags
 * accept.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameResultsWaterDefence : GameResultsBase
   {
      [SerializeField]
      private Text infoText;
      [SerializeField]
      private string colorT0;
      [SerializeField]
      private string colorT1;
      [SerializeField]
      private string endingColor;

      public override void Show()
      {
         base.Show();
         ShowText();
      }

      private void ShowText()
      {
         if (infoText == null)
            return;

         var playerText = string.Empty;

         var localPlayerTeam = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;

         // On a loss, the first line names the local team in its own colour. On a win, it names
         // the enemy team, coloured colorT0 when the local team is Team1 and colorT1 otherwise.
         if (!Core.Client.Game.Data.ModeData.SessionFinisher.IsGameWinned)
         {
            playerText += "<color=" + (localPlayerTeam.Equals(Core.Team.Team0) ? colorT0 : colorT1) + ">";
            playerText += Localization.Get("finish_board_your_team");
            playerText += "</color>\n";
         }
         else
         {
            playerText += "<color=" + (localPlayerTeam.Equals(Core.Team.Team1) ? colorT0 : colorT1) + ">";
            playerText += Localization.Get("finish_board_enemy_team");
            playerText += "</color>\n";
         }

         playerText += Localization.Get("finish_board_lost_all_water") + "\n";
         playerText += "<color=" + (localPlayerTeam.Equals(Core.Team.Team0) ? colorT0 : colorT1) + ">";

         if (Core.Client.Game.Data.ModeData.SessionFinisher.IsGameWinned)
         {
            playerText += Localization.Get("finish_board_you_won");
         }
         else
         {
            playerText += Localization.Get("finish_board_you_lost");
         }
         playerText += "</color>";

         infoText.text = playerText;
      }
   }
}
