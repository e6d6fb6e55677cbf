/*
 * Displays the texts of one recommendation and picks between a one-button and a two-button
 * animator state, depending on whether the details carry a speed-up item id. For such an id it
 * also configures the ads button. Enabling the panel raises a static event that the controller
 * uses to refresh.
 */
namespace UI.UGUI.Recommendations {
    using System;
    using JetBrains.Annotations;
    using SolleTia.BackEnd;
    using UnityEngine;
    using UnityEngine.UI;

    public class RecommendationUIPanel : MonoBehaviour {
        /// <summary>
        /// Static, so every enabled instance raises the same event and every subscriber hears each
        /// one.
        /// </summary>
        public static Action OnPanelActivate;

        [SerializeField] private Text buttonText;
        [SerializeField] private Text recommendationText;
        [SerializeField] private Animator animator;
        [SerializeField] private AdsButton adsButton;
        private Action adsButtonClickCallback;
        private Action<bool> adsShowedCallback;

        private readonly int ONE_BUTTON_ANIMATOR_HASH = Animator.StringToHash("OneButtonRecommendation");
        private readonly int TWO_BUTTONS_ANIMATOR_HASH = Animator.StringToHash("TwoButtonsRecommendation");
        
        public void SetUIInfo(IRecommendationDetails recommendationDetails) {
            // A null speed-up id selects the one-button state; any non-null id, even an empty one,
            // selects the two-button state.
            animator.Play(recommendationDetails.SpeedUpItemId == null ? ONE_BUTTON_ANIMATOR_HASH : TWO_BUTTONS_ANIMATOR_HASH);
            TryConfigureAdsButton(recommendationDetails);

            // The text fields are optional; a missing reference just leaves that text untouched.
            if (buttonText != null) {
                buttonText.text = recommendationDetails.ButtonLocalization;
            }

            if (recommendationText != null) {
                recommendationText.text = recommendationDetails.RecommendationLocalization;
            }
        }

        /// <summary>
        /// Only stores the callbacks; they reach the ads button in Awake, so this must run before
        /// the panel first awakes or the button receives the earlier values.
        /// </summary>
        public void InitializeAdsButton(Action<bool> onAdsShowed, Action onAdsButtonClick = null) {
            adsShowedCallback = onAdsShowed;
            adsButtonClickCallback = onAdsButtonClick;
        }
        
        private void TryConfigureAdsButton(IRecommendationDetails recommendationDetails) {
            if (recommendationDetails.SpeedUpItemId != null) {
                adsButton.ConfigureUpgradeSpeedUpAds(recommendationDetails.SpeedUpItemId);
            }
        }
        
        [UsedImplicitly]
        private void OnEnable() {
            // Fires each time the panel is enabled, and the controller refreshes its
            // recommendation in response.
            OnPanelActivate?.Invoke();
        }

        [UsedImplicitly]
        private void Awake() {
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, adsShowedCallback, adsButtonClickCallback);
        }
    }
}
