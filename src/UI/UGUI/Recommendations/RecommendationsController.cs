/*
 * Keeps the recommendation assets configured per panel in a list sorted by priority, and chooses
 * which one the shared UI panel displays. A backend update, a successful ad or the panel being
 * enabled calls UpdateRecommendations, which clears every Showed flag and picks the first showable
 * recommendation. LateUpdate then rotates to the next recommendation not yet shown every
 * changeTimeInterval seconds while the panel is active, starting over once none remains. A button
 * click opens the current recommendation on its own target panel and places the reminder marker at
 * the point that call returns.
 */
namespace UI.UGUI.Recommendations {
    using System.Collections.Generic;
    using SolleTia.BackEnd;
    using UnityEngine;
    using UnityEngine.UI;
    using JetBrains.Annotations;
    using PlayFab.ClientModels;

    public class RecommendationsController : MonoBehaviour {
        [SerializeField] private RecommendationPanelInfo[] recommendationPanels = new RecommendationPanelInfo[0];
        [SerializeField] private RecommendationUIPanel recommendationUiPanel;
        [SerializeField] private RectTransform reminderObject;
        /// <summary>
        /// Seconds, compared with accumulated deltaTime using a strict greater-than; e.g. with 5,
        /// the switch happens on the first frame after more than 5 seconds have passed.
        /// </summary>
        [SerializeField] private float changeTimeInterval;

        private List<IRecommendation<IRecommendationDetails>> recommendations =
            new List<IRecommendation<IRecommendationDetails>>();

        /// <summary>
        /// Null when nothing is showable; a click then passes null to SetReminderPosition, which
        /// hides the reminder.
        /// </summary>
        private IRecommendation<IRecommendationDetails> targetRecommendation;
        private float currentPastTime;
        /// <summary>
        /// Set by the first refresh and never cleared, so rotation starts only after at least one
        /// refresh.
        /// </summary>
        private bool needUpdate;

        public void OnRecommendationButtonClick() {
            var reminderPosition = targetRecommendation?.ShowRecommendation(OnRecommendationShowed);
            SetReminderPosition(reminderPosition);
        }

        private void SetReminderPosition(Vector2? reminderPosition) {
            if (reminderPosition != null) {
                reminderObject.gameObject.SetActive(true);
                // The Vector2 is widened to a Vector3 with z of 0 and applied in the parent's
                // local space.
                reminderObject.localPosition = (Vector3) reminderPosition.Value;
            } else {
                reminderObject.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// PlayFabQuestsCtrl.Instance must exist by Start; Init runs after the subscriptions but in
        /// the same frame.
        /// </summary>
        void Start() {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            RecommendationUIPanel.OnPanelActivate += UpdateRecommendations;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += UpdateRecommendations;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded += OnAnyItemUpgraded;
            PlayFabChestsCtrl.onChestsUpdate += OnChestsUpdate;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward += UpdateRecommendations;
            Init();
        }

        /// <summary>
        /// Only drops the current target; the list and its Showed flags stay until the next
        /// refresh.
        /// </summary>
        private void OnLogOut() {
            targetRecommendation = null;
        }

        void OnDestroy() {
            RecommendationUIPanel.OnPanelActivate -= UpdateRecommendations;
            PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated -= UpdateRecommendations;
            PlayFabUpgradeCharacteristicsCtrl.OnItemUpgraded -= OnAnyItemUpgraded;
            PlayFabChestsCtrl.onChestsUpdate -= OnChestsUpdate;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= UpdateRecommendations;
        }

        private void OnChestsUpdate(bool b) {
            UpdateRecommendations();
        }

        private void OnAnyItemUpgraded(string itemId) {
            UpdateRecommendations();
        }

        void LateUpdate() {
            if (!needUpdate) return;
            // activeSelf ignores the parents, so the timer runs whenever the panel object itself
            // is active.
            if (!recommendationUiPanel.gameObject.activeSelf) return;

            currentPastTime += Time.deltaTime;

            if (currentPastTime > changeTimeInterval) {
                currentPastTime = 0f;
                ShowNextRecomendation();
            }
        }

        private void UpdateReminderPosition() {
        }

        private void ResetTimer() {
            currentPastTime = 0f;
        }

        /// <summary>
        /// The list must be filled and sorted before any refresh, because the search methods rely
        /// on its order.
        /// </summary>
        private void Init() {
            recommendations.InitializeRecommendations(recommendationPanels);
            recommendations.SortRecommendations();
            recommendationUiPanel.InitializeAdsButton(ShowAdsCallback);
        }

        private void ShowAdsCallback(bool result) {
            if (result) {
                // On a successful ad, the current target's own panel is updated with its details
                // before the full refresh picks again; a failed ad changes nothing.
                targetRecommendation?.UpdateTargetPanel();
                UpdateRecommendations();
            }
        }

        /// <summary>
        /// Order matters: the reminder is hidden and the timer and flags are reset before the
        /// search, so the highest-priority showable recommendation is chosen. If none is found, the
        /// UI keeps its previous text.
        /// </summary>
        void UpdateRecommendations() {
            needUpdate = true;
            SetReminderPosition(null);
            ClearRecommendationsInfo();
            FindAndShowRecomendation();
            ConfigureRecomendationUI(targetRecommendation);
        }

        private void ShowNextRecomendation() {
            // E.g. with A, B and C all showable: a refresh shows A, then the timer moves to B,
            // then to C. The next tick finds nothing, so the flags are cleared and A is shown
            // again.
            FindAndShowNotShowedRecomendation();

            if (targetRecommendation == null) {
                UpdateRecommendations();
                return;
            }

            ConfigureRecomendationUI(targetRecommendation);
        }

        private void FindAndShowRecomendation() {
            foreach (var recommendation in recommendations) {
                // CanShowRecommendation rebuilds the details as a side effect; only the entries up
                // to the first match are evaluated.
                if (recommendation.CanShowRecommendation()) {
                    targetRecommendation = recommendation;
                    targetRecommendation.Showed = true;
                    return;
                }
            }
        }

        private void FindAndShowNotShowedRecomendation() {
            targetRecommendation = null;

            foreach (var recommendation in recommendations) {
                // Showed is tested first, so already-shown entries skip their backend queries.
                if (!recommendation.Showed && recommendation.CanShowRecommendation()) {
                    targetRecommendation = recommendation;
                    targetRecommendation.Showed = true;
                    return;
                }
            }
        }

        private void ConfigureRecomendationUI(IRecommendation<IRecommendationDetails> recommendation) {
            if (recommendation == null) return;

            recommendationUiPanel.SetUIInfo(recommendation.RecommendationDetails);
        }

        private void ClearRecommendationsInfo() {
            ResetTimer();
            targetRecommendation = null;

            foreach (var recommendation in recommendations) {
                recommendation.Showed = false;
            }
        }

        /// <summary>
        /// Passed to ShowRecommendation and run when that recommendation's panel closes, which
        /// triggers a fresh pick.
        /// </summary>
        private void OnRecommendationShowed() {
            UpdateRecommendations();
        }
    }
}
