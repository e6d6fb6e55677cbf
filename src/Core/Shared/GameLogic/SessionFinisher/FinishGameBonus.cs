/*
 * Value type describing one end-of-game reward: its bonus type, experience, details and a received
 * flag, plus shortcuts that test the type. SubmitIsReceived hands the bonus to
 * FinishGameBonusesContainer.SetIsReceived and does not change Received itself.
 */
using Core.Shared.GameLogic.SessionFinisher;

namespace Core.Shared.GameLogic.SessionFinisher
{
    public struct FinishGameBonus
    {
        public FinishGameBonusType BonusType;
        public int Experience;
        public int Details;
        public bool Received;

        public bool IsAdvertisementBonus
        {
            get { return BonusType == FinishGameBonusType.AdvertisementBonus; }
        }

        public bool IsBestPlayerBonus
        {
            get { return BonusType == FinishGameBonusType.BestPlayerBonus; }
        }

        public bool IsMatchBonus
        {
            get { return BonusType == FinishGameBonusType.MatchBonus; }
        }

        public void SubmitIsReceived()
        {
            FinishGameBonusesContainer.SetIsReceived(this);
        }
    }
}
