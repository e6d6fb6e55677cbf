/*
 * Ends a match at most once and leads into the results panel with a slowdown. The static
 * FinishGame reaches the single registered instance, which then does the following. It marks the
 * game finished, notifies GameState and aims the camera through the configured position getter. It
 * schedules the results panel showFinishResultDelay unscaled seconds ahead and plays a win or loss
 * commentator phrase. It closes the combat tutorial part if that is running, then hides the HUD.
 * After that, Update lowers the time scale each frame until the panel appears.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.SessionFinisher.CameraPositionGetter;
using Core.Shared.GameLogic.Aspects.Visual;
using UI.UGUI;
using UnityEngine;

namespace Core.GameLogic.SessionFinisher
{
    public class FinishGameControl : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake; a later instance replaces an earlier one.
        /// </summary>
        private static FinishGameControl Instance;
        private bool isGameFinished;

        [SerializeField]
        [Header("Sounds")]
        private AudioClip loseSound;

        [SerializeField]
        private AudioClip winSound;

        [SerializeField]
        [Header("Camera")]
        private FinishGameCameraPositionGetter cameraPositionGetter;

        [SerializeField]
        [Header("Show Delays")]
        private float showFinishResultDelay = 1.2f;
        private bool isNeedToActivateFinishResult;
        private float timeForActivationFinishResult;

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            if (!isGameFinished)
                return;

            if (isNeedToActivateFinishResult)
            {
                if (Time.unscaledTime >= timeForActivationFinishResult)
                {
                    SingletonMonobehaviour<UIBattleManager>.Instance.Panels.FinishGameResultsMainPanel.Show();
                    // The game keeps running at 1% speed behind the results panel rather than
                    // stopping.
                    Time.timeScale = 0.01f;
                    isNeedToActivateFinishResult = false;
                }
                else
                {
                    // The time scale falls linearly toward 0 over the delay. For example, with a
                    // delay of 1.2 and 0.6 unscaled seconds left, the time scale becomes 0.5.
                    Time.timeScale = (timeForActivationFinishResult - Time.unscaledTime) / showFinishResultDelay;
                }    
            }
            
            
        }

        protected void OnDestroy()
        {
            // Restores normal speed so the finish slowdown does not carry into whatever runs next.
            Time.timeScale = 1;
        }

        public static void FinishGame(Team winnerTeam)
        {
            // A second call is ignored once the game is finished, as is any call before an
            // instance exists.
            if (Instance == null || Instance.isGameFinished)
                return;

            Instance.FinishGameMethod(winnerTeam);
        }

        private void FinishGameMethod(Team winnerTeam)
        {
            // Victory means the winner equals the current user's in-game team.
            var isVictory = winnerTeam == Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;

            isGameFinished = true;
            GameState.FinishThisGame();
            SetCameraBehaviour(winnerTeam);
            isNeedToActivateFinishResult = true;
            // Unscaled time is used because Update compares it against Time.unscaledTime while the
            // time scale is being lowered.
            timeForActivationFinishResult = Time.unscaledTime + showFinishResultDelay;
            
            Sounds.CommentatorConfig commentator = Client.Game.SoundFactory.GetCommentator();
            if (commentator != null) {
                commentator.PlayPhrase(isVictory ? commentator.GameVictory : commentator.GameLoose, 1.0f);
            }
            
            if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat))
            {
                TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat, false);
            }

            HideHUD();
        }

        private void SetCameraBehaviour(Team winnerTeam)
        {
            CameraVisualAspect.PlayerModeAvaileable = false;
            CameraVisualAspect.TacticModeAvailable = false;
            var cameraPosition = cameraPositionGetter.GetFinishCameraPosition(winnerTeam);
            CameraVisualAspect.Instance.SetLookAtWorldPosition(cameraPosition,false);
        }

        private void HideHUD()
        {
            SingletonMonobehaviour<UIBattleManager>.Instance.DisableHud();
            SingletonMonobehaviour<UIBattleManager>.Instance.Panels.SettingsPanel.Hide();
        }
    }
}
