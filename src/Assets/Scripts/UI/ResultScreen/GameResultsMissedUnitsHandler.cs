/*
 * Writes each team's LossModificators count from the water-defence mode into two Text labels once,
 * at Start. Any exception during the lookup, such as a mode that is not a WaterDefenceMode or a
 * team missing from TeamWaters, lands in the catch, which logs an error and leaves the labels as
 * they were.
 */
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameModes.WaterDefence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameResultsMissedUnitsHandler : MonoBehaviour
   {
      [SerializeField]
      private Text team0Counter;
      [SerializeField]
      private Text team1Counter;

      private void Start()
      {
         Show();
      }

      private void Show()
      {
         try
         {
            var mode = Core.Client.Game.Data.ModeData;

            if(mode != null)
            {
               var wd = (WaterDefenceMode)mode;
               if(wd != null)
               {
                  team0Counter.text = wd.WaterTicksController.TeamWaters[Core.Team.Team0].LossModificators.Count.ToString();
                  team1Counter.text = wd.WaterTicksController.TeamWaters[Core.Team.Team1].LossModificators.Count.ToString();
               }
            }
         }
         catch
         {
            Debug.LogError("Bydlocode detected notification");
         }
      }
   }
}
