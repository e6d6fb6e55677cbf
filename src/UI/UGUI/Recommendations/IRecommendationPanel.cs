/*
 * A panel that shows and updates recommendation details, returns an optional reminder screen point
 * and raises OnRecommendationPanelClosed. The in parameter makes it contravariant.
 */
using System;
using UnityEngine;

namespace UI.UGUI.Recommendations
{
    public interface IRecommendationPanel<in TRecommendationDetails> where TRecommendationDetails : IRecommendationDetails
    {
        void ShowPanel(TRecommendationDetails details);

        void UpdatePanel(TRecommendationDetails details);

        Vector2? GetReminderScreenPoint(TRecommendationDetails details);

        event Action OnRecommendationPanelClosed;
    }
}
