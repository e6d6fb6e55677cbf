/*
 * Button that asks the local player's control aspect to buy a reinforcement along the route set in
 * wayId.
 */
namespace Assets.Scripts.UI.Reinforcements
{
    using Core.Shared.GameLogic.Aspects.ControlAspects;
    using Core.Shared.GameLogic.GameObjects;
    using SolleTia.CharacterUpgrades;
    using static Core.SharedSingletons;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class UISpawnReinforcementButton : MonoBehaviour
    {
        [SerializeField]
        private string wayId;
        private string reinforcementId;

        /// <summary>
        /// Must be called before Spawn; otherwise Spawn sends whatever id is stored, which starts
        /// unset.
        /// </summary>
        public void SetReinforcement(string reinId)
        {
            reinforcementId = reinId;
        }

        public void Spawn()
        {
            // Any missing link in the chain (current user, in-game model, user object or control
            // aspect) yields null, and the call does nothing.
            var playerControl = Core.Client.Game.Data.Users.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IControlAspect>();
            if (playerControl != null)
            {
                // Only a PlayerControlAspect can buy reinforcements; any other control aspect ends
                // the call.
                var playerControlAspect = playerControl as Core.Shared.GameLogic.Aspects.ControlAspects.PlayerControlAspect;
                if (playerControlAspect == null)
                {
                    return;
                }
                playerControlAspect.BuyReinforcementWithData(new BuyableReinforcementSkillData(reinforcementId, wayId));
            }
            
        }
    }
}
