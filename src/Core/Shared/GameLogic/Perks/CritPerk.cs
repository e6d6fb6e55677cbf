/*
 * Empty subclass of BasePerk; it adds no members or behavior.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Perks
{
    public class CritPerk : BasePerk
    {
    }
}
