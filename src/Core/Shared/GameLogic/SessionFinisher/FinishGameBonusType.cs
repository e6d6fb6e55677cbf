/*
 * Kinds of bonus given at the end of a session, stored as a byte with explicit values 0 to 5.
 */
using System;

namespace Core.Shared.GameLogic.SessionFinisher
{
    [Serializable]
    public enum FinishGameBonusType : byte
    {
        AdvertisementBonus = 0,
        PremiumBonus       = 1,
        MatchBonus         = 2,
        BestPlayerBonus    = 3,
        FriendMatchBonus   = 4,
        FirstMatchBonus    = 5,
    }
}
