/*
 * Empty subclass of BasePerk with no added members or behavior.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Perks
{
    public class ImpulsePerk : BasePerk
    {
    }
}
