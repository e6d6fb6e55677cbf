/*
 * Exposes two lists of ObjectGroup values: the additive groups and the groups from GetGroups.
 */
using System.Collections.Generic;

namespace Shared.Core.Groups
{
    public interface IGroupHolder
    {
        List<ObjectGroup> AdditiveGroups { get; }

        List<ObjectGroup> GetGroups { get; }
    }
}
