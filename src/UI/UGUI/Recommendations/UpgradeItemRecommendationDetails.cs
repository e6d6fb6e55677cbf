/*
 * Details for starting an item upgrade: target item, optional character id, type and message.
 * There is no speed-up id.
 */
namespace UI.UGUI.Recommendations {
    public class UpgradeItemRecommendationDetails : IRecommendationDetails {
        public string TargetItemId { get; set; }
        public string NewCharacterId { get; set; }
        public GameplayItemType GameplayItemType { get; set; }
        public string RecommendationLocalization { get; set; }
        public string ButtonLocalization => Localization.Get("lobby_invitation_ok");
        public string SpeedUpItemId => null;
    }
}
