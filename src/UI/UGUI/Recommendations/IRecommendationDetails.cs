/*
 * Localization keys for a recommendation's text and its button, plus the id of the item to speed
 * up.
 */
namespace UI.UGUI.Recommendations
{
    public interface IRecommendationDetails
    {
        string RecommendationLocalization { get; }

        string ButtonLocalization { get; }

        string SpeedUpItemId { get; }
    }
}
