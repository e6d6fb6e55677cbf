/*
 * When enabled, colours and labels the local team's water bar and the opposing team's bar from the
 * water-defence mode. After half a second of real time it animates both fills from full down to a
 * level that only shows whether any water remains.
 */
using Core;
using Core.Shared.GameLogic.GameModes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameResultsWaterBarHandler : MonoBehaviour
    {
      [SerializeField]
      private Color t0Color;
      [SerializeField]
      private Color t1Color;
      [SerializeField]
      private Text playerCounter;
      [SerializeField]
      private Text enemyCounter;
      [SerializeField]
      private Image playerBar;
      [SerializeField]
      private Image enemyBar;

      private void OnEnable()
      {
         StartCoroutine(Show());
      }

      private IEnumerator Show()
      {
         var localPlayerTeam = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
         var waterTicksController = (Core.Client.Game.Data.ModeData as WaterDefenceMode).WaterTicksController;

         // The player bar gets t0Color whenever the local team is set (not Team.NotSetted), and the
         // enemy bar always gets the other colour.
         playerBar.color = localPlayerTeam != Team.NotSetted ? t0Color : t1Color;
         enemyBar.color = localPlayerTeam == Team.NotSetted ? t0Color : t1Color;

         var playerWaterLevel = waterTicksController.TeamWaters[localPlayerTeam].WaterCount;
         // The opposing team is Team1 when the local team is Team0, and Team0 for any other local
         // team.
         var enemyWaterLevel = waterTicksController.TeamWaters[localPlayerTeam == Team.Team0 ? Team.Team1 : Team.Team0].WaterCount;

         // The clamp only keeps negative water counts from being shown; a count of -3 displays as
         // 0.
         playerCounter.text = Mathf.Clamp(playerWaterLevel, 0, int.MaxValue).ToString();
         enemyCounter.text = Mathf.Clamp(enemyWaterLevel, 0, int.MaxValue).ToString();

         playerBar.fillAmount = 1;
         enemyBar.fillAmount = 1;

         // A bar ends at 0.4 for any positive water count and empty for zero or less, so the final
         // fill does not scale with the amount.
         var targetPlayerAmount = playerWaterLevel > 0 ? 0.4f : 0f;
         var targetEnemyAmount = enemyWaterLevel > 0 ? 0.4f : 0f;

         yield return new WaitForSecondsRealtime(.5f);

         var scale = 0f;

         // scale grows by unscaled frame time, so the lerp takes about one second whatever the
         // time scale; Clamp01 makes the last step land exactly on 1, which ends the loop.
         while(scale < 1f)
         {
            scale = Mathf.Clamp01(scale + Time.unscaledDeltaTime);
            playerBar.fillAmount = Mathf.Lerp(1, targetPlayerAmount, scale);
            enemyBar.fillAmount = Mathf.Lerp(1, targetEnemyAmount, scale);
            yield return null;
         }
      }
   }
}
