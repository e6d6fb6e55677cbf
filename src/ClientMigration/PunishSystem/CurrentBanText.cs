/*
 * Shows a countdown label for a matchmaking ban and hides itself when the countdown runs out.
 * Activate stores the remaining seconds and the match button controller, then shows the object.
 * Each frame, Update subtracts frame time and writes the localized label followed by mm:ss. Below
 * zero it hides itself and asks the stored controller to refresh the match buttons. If the global
 * punish manager still reports a punishment, it instead stays visible with its last text.
 */
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMigration.PunishSystem
{
    public class CurrentBanText : MonoBehaviour
    {
        private const string BanTextKey = "reports_ingame_ban_timer_label";

        private Text text;
        private float secondsToDisable;

        private MatchButtonController matchButtonController;

        private Text SelfText =>
            text != null ? text : text = gameObject.GetComponent<Text>();

        private void Update()
        {
            secondsToDisable -= Time.deltaTime;

            if (secondsToDisable < 0)
            {
                if (global::Core.Client.MatchingPunishManager.IsPunished)
                    return;

                Deactivate();

                return;
            }

            // Both parts truncate toward zero: 125.7 s gives mins 2 and secs 5 (125.7 % 60 = 5.7),
            // shown as 02:05.
            int mins = (int) (secondsToDisable/60);
            int secs = (int) (secondsToDisable%60);
            SelfText.text = $"{Localization.Get(BanTextKey)} {IntToTimeString(mins)}:{IntToTimeString(secs)}";
        }

        private string IntToTimeString(int time)
        {
            return time < 10 ? $"0{time}" : time.ToString();
        }

        public void Activate(double elapsedSeconds, MatchButtonController controller)
        {
            secondsToDisable = (float)elapsedSeconds;
            gameObject.SetActive(true);

            matchButtonController = controller;
        }

        private void Deactivate()
        {
            gameObject.SetActive(false);

            matchButtonController?.UpdateMatchButtons();
        }
    }
}
