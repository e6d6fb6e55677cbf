/*
 * Explicit values, not declaration order, define each member. Flyable = 2200 is declared before
 * MonsterPointsAttacker = 2100, so numeric order differs from source order.
 */
namespace Shared.Core.Groups
{
    public enum ObjectGroup
    {
        Player = 100,
        Monster = 200,
        Tower = 300,
        Mines = 400,
        Reinforcement = 500,
        Wall = 600,
        Projectile = 700,
        UserObject = 800,
        WDReinforcement = 900,
        Boss = 950,
        Environment = 1000,
        Biological = 1100,
        Mechanical = 1200,
        Building = 1300,
        GroundMovable = 2000,
        Flyable = 2200,
        MonsterPointsAttacker = 2100,
        Invisible = 3000,
        Barrel = 4000,
    }
}
