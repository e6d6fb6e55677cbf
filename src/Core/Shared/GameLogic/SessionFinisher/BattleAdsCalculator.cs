/*
 * Declares an empty class, with no members, in the session finisher namespace.
 */
namespace Core.Shared.GameLogic.SessionFinisher
{
    public class BattleAdsCalculator
    {
    }
}
