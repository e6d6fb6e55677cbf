/*
 * Shows the two teams' kill counts from the local player's side: the first text and the filled
 * image always show the local team, whichever team that is.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class GameResultKillsHandler : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField] private Text team0Kills;
        [UsedImplicitly]
        [SerializeField] private Text team1Kills;
        [SerializeField, UsedImplicitly] private Image myTeamSpriteFilled;
        [SerializeField, UsedImplicitly] private Image enemyTeamSprite;


        public void ShowResults(int team0KillsCount, Color colorT0, int team1KillsCount, Color colorT1)
        {
            // Team membership decides which count and color go to the local-team widgets.
            bool isLocalUserFromT0 = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.Equals(Core.Team.Team0);
            myTeamSpriteFilled.color = isLocalUserFromT0 ? colorT0 : colorT1;
            enemyTeamSprite.color = isLocalUserFromT0 ? colorT1 : colorT0;
            
            team0Kills.text = (isLocalUserFromT0 ? team0KillsCount : team1KillsCount).ToString();
            team1Kills.text = (isLocalUserFromT0 ? team1KillsCount : team0KillsCount).ToString();

            // The fill is the local team's share of all kills; for example, 6 against 4 gives 6 /
            // 10 = 0.6, clamped to the range 0 to 1.
            float l = isLocalUserFromT0 ? team0KillsCount : team1KillsCount;
            float full = l/(team0KillsCount + team1KillsCount);
            float fillKillsValue = Mathf.Clamp01(full);
            myTeamSpriteFilled.fillAmount = fillKillsValue;
        }

    }
}
