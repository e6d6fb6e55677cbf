/*
 * Perk base type that implements IPerk and declares no members of its own.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Perks
{
    public class BasePerk : IPerk
    {
        
    }
}
