/*
 * Kinds of quest goal, numbered consecutively from zero, running from wins to enemy kills.
 */
namespace Core.Quests
{
    public enum QuestEntityType
    {
        Wins = 0,
        CapturePoints = 1,
        BuildTowers = 2,
        BuyReinforcements = 3,
        PickBonus = 4,
        KillPlayer = 5,
        KillEnemy = 6
    }
}
