/*
 * Shows the total game time in the attached Text at Start, as minutes followed by zero-padded
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
   [RequireComponent(typeof(Text))]
   public class GameResultsTimeHandler : MonoBehaviour
   {
      private void Start()
      {
         Show();
      }

      private void Show()
      {
         var gameTime = Core.Client.Game.Data.ModeData.TimeController.InGameTime;
         var totalTime = gameTime.TotalGameTime;
         // For example, 125 gives 2 minutes and 5 seconds, shown as "2:05"; minutes do not roll
         // over into hours, so 3700 shows "61:40".
         var minutes = Mathf.FloorToInt((float)totalTime / 60);
         var seconds = Mathf.FloorToInt(((float)(totalTime) - (minutes * 60)));
         var text = $"{minutes}:{seconds.ToString("00")}";

         GetComponent<Text>().text = text;
      }
   }
}
