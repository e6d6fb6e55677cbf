/*
 * Chooses whether context comes from the presser or from the trap.
 */
namespace Core.Shared.GameLogic.Aspects.TrapAspects
{
    public enum ContextGenerationType
    {
        ByPresser,
        ByTrap
    }
}
