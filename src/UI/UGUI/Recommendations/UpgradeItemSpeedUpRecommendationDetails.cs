/*
 * Details for speeding up an item upgrade; the non-null SpeedUpItemId switches the panel to the
 * two-button layout.
 */
namespace UI.UGUI.Recommendations {
    public class UpgradeItemSpeedUpRecommendationDetails : IRecommendationDetails {
        public string TargetItemId { get; set; }
        public string NewCharacterId { get; set; }
        public string RecommendationLocalization { get; set; }
        public GameplayItemType GameplayItemType { get; set; }
        public string ButtonLocalization => Localization.Get("inventory_screen_upgrade_now_button");
        public string SpeedUpItemId { get; set; }
    }
}
