using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.PerkAffectors;
using Core.Shared.GameLogic.Aspects.Container;
using Core.Shared.Logs;

namespace Core.Shared.GameLogic.Perks
{
    /// <summary>
    /// Empty; it only ties the perk classes to IPerk.
    /// </summary>
    public class BasePerk : IPerk
    {
        
    }
}
