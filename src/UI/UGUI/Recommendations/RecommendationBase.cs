/*
 * Base class for recommendation assets. Subclasses fill RecommendationDetails in
 * TrySetRecomendationDetails, and the base class combines that result with the configured
 * condition assets to decide whether the recommendation is showable. It then drives the panel
 * component found on the target GameObject. Initialize must find a panel before ShowRecommendation
 * is called, and UpdateTargetPanel does nothing without one.
 */
namespace UI.UGUI.Recommendations {
    using System;
    using System.Linq;
    using UnityEngine;

    public abstract class RecommendationBase<TRecommendationDetails> : ScriptableObject, IRecommendation<TRecommendationDetails> where TRecommendationDetails : IRecommendationDetails, new() {
        [SerializeField] private int priority;
        /// <summary>
        /// Empty by default, so All returns true and TrySetRecomendationDetails alone decides.
        /// </summary>
        [SerializeField] private RecommendationConditionConfig[] conditions = new RecommendationConditionConfig[0];

        private Action savedCallback;
        private IRecommendationPanel<TRecommendationDetails> targetPanel;

        private TRecommendationDetails recommendationDetails;
        public int Priority => priority;

        public virtual bool Showed { get; set; }

        public TRecommendationDetails RecommendationDetails {
            // Lazily creates default details through the new() constraint for subclasses that
            // never assign them.
            get => recommendationDetails ?? (recommendationDetails = new TRecommendationDetails());
            protected set => recommendationDetails = value;
        }

        public void Initialize(GameObject targetPanel) {
            var targetMonobehaviours = targetPanel.GetComponents<MonoBehaviour>();

            foreach (var monoBehaviour in targetMonobehaviours) {
                // The first component implementing the panel interface for this exact details type
                // wins; if none matches, targetPanel keeps its earlier value.
                var savedPanel = monoBehaviour as IRecommendationPanel<TRecommendationDetails>;

                if (savedPanel != null) {
                    this.targetPanel = savedPanel;
                    break;
                }
            }
        }

        public Vector2? ShowRecommendation(Action onRecommendationPanelClosed) {
            savedCallback = onRecommendationPanelClosed;
            // The handler is added on every show and removes itself when the panel closes, so the
            // callback fires once per show.
            targetPanel.OnRecommendationPanelClosed += OnRecommendationPanelClosed;
            targetPanel.ShowPanel(RecommendationDetails);
            return targetPanel.GetReminderScreenPoint(RecommendationDetails);
        }

        public bool CanShowRecommendation() {
            // Runs first and unconditionally, so the details are rebuilt on every check even when
            // a condition then fails.
            bool detailsSeted = TrySetRecomendationDetails();
            bool allConditionsEqual = conditions.All(condition => condition.ConditionPerformed());

            return detailsSeted && allConditionsEqual;
        }

        protected abstract bool TrySetRecomendationDetails();

        private void OnRecommendationPanelClosed() {
            savedCallback?.Invoke();
            targetPanel.OnRecommendationPanelClosed -= OnRecommendationPanelClosed;
        }

        public void UpdateTargetPanel() {
            if (targetPanel == null) return;

            targetPanel.UpdatePanel(RecommendationDetails);
        }
    }
}
