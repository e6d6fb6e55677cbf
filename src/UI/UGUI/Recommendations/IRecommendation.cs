/*
 * A recommendation with a priority, a Showed flag and its details. ShowRecommendation takes a
 * close callback and returns an optional screen point. The out parameter makes the interface
 * covariant in its details type.
 */
using System;
using UnityEngine;

namespace UI.UGUI.Recommendations
{
    public interface IRecommendation<out TRecommendationDetails> where TRecommendationDetails : IRecommendationDetails
    {
        int Priority { get; }

        bool Showed { get; set; }

        TRecommendationDetails RecommendationDetails { get; }

        void Initialize(GameObject targetPanel);

        bool CanShowRecommendation();

        Vector2? ShowRecommendation(Action onRecommendationPanelClosed);

        void UpdateTargetPanel();
    }
}
