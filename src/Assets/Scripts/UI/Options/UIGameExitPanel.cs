/*
 * Confirmation dialog for leaving a battle or skipping a tutorial. Its label is chosen once in
 * Start from the tutorial state. ConfirmQuit clears the saved lobby and room and schedules
 * profile, inventory and offer refreshes for the front end. It then goes straight to the menu for
 * non-combat in-game tutorials, and otherwise disconnects and exits after a delay.
 */
using System.Collections;
using Core;
using static Core.Client;
using Core.Shared;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;
using Core.Metrica;
using SolleTia.BackEnd;

namespace Assets.Scripts.UI.Options
{
    public class UIGameExitPanel : MonoBehaviour
    {
        [SerializeField] private GameObject content;
        [SerializeField] private Text label;
        [SerializeField] private string tutorialLocalizationKey = "skip_tutorial_confirmation_label";
        [SerializeField] private string realBattleLocalizationKey = "ingame_quit_confirm_message";

        private static System.Action cte;

        private void Start()
        {
            content.SetActive(false);
            label.text = GameState.AnyTutorialState() 
                    ? Localization.Get(tutorialLocalizationKey, true)
                    : Localization.Get(realBattleLocalizationKey, true);
        }

        public void Hide()
        {
            content.SetActive(false);
        }

        public void Show()
        {
            content.SetActive(true);
        }

        [UsedImplicitly]
        public void ConfirmQuit()
        {
            Client.PlayerPrefsHandler.ClearLastGameLobbyId();
            PlayFabUserInfoCtrl.SetLastRoom(string.Empty);
            PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
            // These refreshes are queued as a front-end action rather than run now.
            global::UI.UGUI.WindowManager.AddFrontendAction(() =>
            {
                PlayFabUserInfoCtrl.UpdateUserInfo(null, false, true);
                PlayFabInventoryCtrl.UpdateInventory(null);
                Core.Debug.Log("Inventory updated!");
                global::UI.UGUI.Offers.PlayFabOffersCtrl.UpdateOffers();
            });
            GameStateManager.IsLeaveButton = true;
            Hide();
            // Outside an in-game tutorial, and in the combat tutorial, control falls through to
            // the network disconnect.
            if (TutorialManager.IsInGameTutorialInProgress())
            {
                // Read before the tutorial part is finished, so it reflects the tutorial the
                // player was in.
                var isCombatTutorial = TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat);

                TutorialManager.FinishTutorialPart(false);
                if (!isCombatTutorial)
                {
                    Metrica.ReportEvent("skip_tutorial_button");

                    ScenesManager.ExitToMenu();
                    return;
                }
            }

            UnityNetworkController.DisconnectFromServerByUser();

            // Runs on the shared coroutine controller, not on this component, and waits two
            // seconds of real time, unaffected by time scale, before exiting.
            Core.SharedSingletons.CoroutinesController.StartSingletonCoroutine("LeaveToMenuCoroutine", CloseGameCoroutine());
        }

        private System.Collections.IEnumerator CloseGameCoroutine()
        {
            yield return new WaitForSecondsRealtime(2f);
            ScenesManager.ExitToMenu();
        }

        private void OnExitToMenu()
        {
            ScenesManager.ExitToMenu();
        }
    }
}
