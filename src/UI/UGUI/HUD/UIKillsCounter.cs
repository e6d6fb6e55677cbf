/*
 * Shows both teams' counts in the HUD as "count/target" text, reading them from the water
 * controller of the death-match mode. Start subscribes to the controller's count and target
 * events, reads the current counts and colours the bars; if the mode is not DeathMatchMode it
 * stops there. The local player's team always gets team0UIColor. For Team1 players the two text
 * fields are swapped first, so every later update writes Team1's count into the Text assigned as
 * team0KillsText. OnDestroy unsubscribes.
 */
using System;
using Core.Shared.GameLogic.GameModes;
using JetBrains.Annotations;
using Shared.Models;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.HUD
{
    public class UIKillsCounter : MonoBehaviour
    {
#pragma warning disable 0649
        [UsedImplicitly][SerializeField] private Text team0KillsText;
        [UsedImplicitly][SerializeField] private Text team1KillsText;

        [UsedImplicitly][SerializeField] private Image team0UIImage;
        [UsedImplicitly][SerializeField] private Image team1UIImage;

        [UsedImplicitly][SerializeField] private Color team0UIColor;
        [UsedImplicitly][SerializeField] private Color team1UIColor;
#pragma warning restore 0649

        private int team0Kills;
        private int team1Kills;

        private DeathMatchMode deathMatchMode;

        /// <summary>
        /// Static, so it holds the last target received by any instance.
        /// </summary>
        public static int WaterForWin;

        /// <summary>
        /// Empty until the target arrives, so counts show without "/target" until then.
        /// </summary>
        private string maxKillsString = String.Empty;

        [UsedImplicitly]
        private void Start()
        {
            deathMatchMode = Core.Client.Game.Data.ModeData as DeathMatchMode;

            if (deathMatchMode == null)
            {
                Core.Debug.LogError("Cant find deathmatch game mode for session finisher");

                return;
            }

            deathMatchMode.WaterController.OnTeamWatersChanged += OnTeamWaterChanged;
            deathMatchMode.WaterController.OnWaterForWinDeserialized += OnDeserializeWaterForWin;

            team0Kills = deathMatchMode.WaterController.GetTeamWaterCount(Core.Team.Team0);
            team1Kills = deathMatchMode.WaterController.GetTeamWaterCount(Core.Team.Team1);

            InitializeWaterBars();
        }

        private void OnDeserializeWaterForWin(int waterForWin)
        {
            if (deathMatchMode == null)
                return;
            
            WaterForWin = waterForWin;
            // A target of 20 with Team0 at 7 gives "7/20".
            maxKillsString = "/" + waterForWin;
            team0KillsText.text = team0Kills + maxKillsString;
            team1KillsText.text = team1Kills + maxKillsString;
        }

        private void InitializeWaterBars()
        {
            InGameUserModel user = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel;

            if (user == null)
            {
                Core.Debug.LogError("Current user is null!");

                return;
            }

            // For a Team1 player, team0UIImage gets team1UIColor and team1UIImage gets
            // team0UIColor.
            team0UIImage.color = user.Team == Core.Team.Team0 ? team0UIColor : team1UIColor;
            team1UIImage.color = user.Team == Core.Team.Team1 ? team0UIColor : team1UIColor;

            // Only the text references are swapped; the images keep their fields.
            if (user.Team == Core.Team.Team1)
                SwitchCountersForOtherTeam();

            team0KillsText.text = team0Kills + maxKillsString;
            team1KillsText.text = team1Kills + maxKillsString;
        }

        private void OnTeamWaterChanged(int team0Value, int team1Value)
        {
            // Each text is rewritten only when its team's value actually changed.
            if (team0Kills != team0Value)
            {
                team0Kills = team0Value;
                team0KillsText.text = team0Value + maxKillsString;
            }

            if (team1Kills != team1Value)
            {
                team1Kills = team1Value;
                team1KillsText.text = team1Value + maxKillsString;
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (deathMatchMode != null)
            {
                deathMatchMode.WaterController.OnTeamWatersChanged -= OnTeamWaterChanged;
                deathMatchMode.WaterController.OnWaterForWinDeserialized -= OnDeserializeWaterForWin;
            }
        }

        private void SwitchCountersForOtherTeam()
        {
            // Later writes to team0KillsText go to the other label, including those from the event
            // handlers.
            Text temp = team0KillsText;
            team0KillsText = team1KillsText;
            team1KillsText = temp;
        }
    }
}
