/*
 * Details for starting a hero upgrade: the chosen upgrade info plus its message. There is no
 * speed-up id.
 */
namespace UI.UGUI.Recommendations {
    using SolleTia.BackEnd;

    public class UpgradeHeroRecommendationDetails : IRecommendationDetails {
        public string RecommendationLocalization { get; set; }
        public UpgradeCharacterInfo UpgradeCharacterInfo { get; set; }
        public string ButtonLocalization => Localization.Get("lobby_invitation_ok");
        public string SpeedUpItemId => null;
    }
}
