/*
 * Fills a recommendation list from the panel configuration and orders it by priority.
 */
namespace UI.UGUI.Recommendations {
    using System.Collections.Generic;

    public static class RecommendationExtensions {
        public static void InitializeRecommendations(this List<IRecommendation<IRecommendationDetails>> targetList,
            RecommendationPanelInfo[] panelInfos) {
            // Clearing first means calling this again rebuilds the list rather than appending
            // duplicates.
            targetList.Clear();

            foreach (RecommendationPanelInfo panelInfo in panelInfos) {
                foreach (var config in panelInfo.RecomendationConfigs) {
                    // A null config entry casts to null and is skipped; a non-null asset that does
                    // not implement the interface makes the cast throw.
                    var recommendation = (IRecommendation<IRecommendationDetails>) config;

                    if (recommendation != null) {
                        recommendation.Initialize(panelInfo.RecomendationPanel);
                        targetList.Add(recommendation);
                    }
                }
            }
        }

        /// <summary>
        /// Ascending order, so a lower Priority value comes first and is tried first by the
        /// controller. List.Sort is unstable, so entries with equal priorities may end up in either
        /// order.
        /// </summary>
        public static void SortRecommendations(this List<IRecommendation<IRecommendationDetails>> targetList) {
            targetList.Sort(delegate(IRecommendation<IRecommendationDetails> recommendation1,
                IRecommendation<IRecommendationDetails> recommendation2) {
                if (recommendation1.Priority > recommendation2.Priority) return 1;
                if (recommendation1.Priority < recommendation2.Priority) return -1;
                return 0;
            });
        }
    }
}
