/*
 * Details for speeding up a hero upgrade; the non-null SpeedUpItemId selects the two-button panel
 * and configures the ads button.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;

    public class UpgradeHeroSpeedUpRecommendationDetails : IRecommendationDetails {
        public string RecommendationLocalization { get; set; }
        public UpgradeCharacterInfo UpgradeCharacterInfo { get; set; }
        public string ButtonLocalization => Localization.Get("inventory_screen_upgrade_now_button");
        public string SpeedUpItemId { get; set; }
    }
}
