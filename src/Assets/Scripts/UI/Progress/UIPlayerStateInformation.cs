/*
 * Shows one player's name in a team colour and, while that player's unit is respawning, a death
 * icon with a whole-second countdown. Initialize must run first, because it binds the respawn
 * control that Update polls every frame.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIPlayerStateInformation : MonoBehaviour
    {
        [SerializeField]
        private Text playerName;

        [SerializeField]
        private Text deathCooldown;

        [SerializeField]
        private GameObject deathIcon;

        private IUnitRespawnControlAspect respawnControl;

        private Color team0;
        private Color team1;

        public short userId { get; private set; }

        public void Initialize(IUnitRespawnControlAspect newRespawnControl, Color team0, Color team1)
        {
            // Stored so the owning list can find this entry by user when releasing it.
            userId = newRespawnControl.Owner.UserId;
            playerName.text = Core.Client.Game.Data.Users.GetUser(newRespawnControl.Owner.UserId).InGameUserModel.UserName;
            this.team1 = team1;
            this.team0 = team0;

            respawnControl = newRespawnControl;

            UpdateInformation();
            UpdatePlayerColor(team0, team1);
        }

        private void Update()
        {
            UpdateInformation();
        }

        private void UpdateInformation()
        {
            UpdateDeathCooldown();
        }

        private void UpdateDeathCooldown()
        {
            if (respawnControl.IsRespawning)
            {
                if (!deathIcon.activeSelf)
                {
                    deathIcon.SetActive(true);
                }

                // The int cast drops the fraction, so 3.7 shows as 3.
                deathCooldown.text = ((int)respawnControl.NextRespawnTime).ToString();

            }
            else if (deathIcon.activeSelf)
            {
                deathIcon.SetActive(false);
            }
        }

        private void UpdatePlayerColor(Color team0, Color team1)
        {
            // Team0 players get the first colour, and every other team gets the second.
            playerName.color = respawnControl.Owner.GetActiveAspect<ITeamAspect>().Team.Equals(Team.Team0) ? team0 : team1;
        }
    }
}
