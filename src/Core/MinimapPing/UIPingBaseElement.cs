/*
 * Ping element whose IsNeedToAttack is true when its configured team is not an ally of the local
 * user's team.
 */
using static Core.Client;
using Core.Shared.GameLogic.GameModes;

namespace Core.MinimapPing
{
    public class UIPingBaseElement : UIPingElement
    {
        [UnityEngine.SerializeField]private Team currentTeam;
        
        public override bool IsNeedToAttack()
        {
            return !Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.IsAlly(currentTeam);
        }
    }
}
