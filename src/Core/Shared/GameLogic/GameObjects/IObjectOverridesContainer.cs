/*
 * A source of override pairs, handed out as an enumerable.
 */
using System.Collections.Generic;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IObjectOverridesContainer
    {
        IEnumerable<IObjectOverridePair> GetPairsEnumerable();
    }
}
