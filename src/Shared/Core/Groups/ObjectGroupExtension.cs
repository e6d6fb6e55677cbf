/*
 * Extension checks on group membership between ObjectGroupsConfig and TargetingGroupsConfig, each
 * of which wraps an ObjectGroup array. Contains uses LINQ Contains on the array. ContainsAny
 * returns true at the first listed group that the targeting config has. Both ContainsAll overloads
 * check that every group of the argument is in the receiver, so an argument with no groups gives
 * true. Direction matters: objectGroups.ContainsAll(targetingGroups) asks whether the object has
 * every targeted group, and the other overload asks the reverse.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Core.Groups
{
    public static class ObjectGroupExtension
    {
        public static bool Contains(this ObjectGroupsConfig objectGroups, ObjectGroup group)
        {
            return objectGroups.Groups.Contains(group);
        }

        public static bool Contains(this TargetingGroupsConfig targetingGroups, ObjectGroup group)
        {
            return targetingGroups.Groups.Contains(group);
        }

        public static bool ContainsAny(this TargetingGroupsConfig targetingGroups, List<ObjectGroup> groups)
        {
            // An empty list gives false, because no group is ever matched.
            foreach (var group in groups)
            {
                if (targetingGroups.Groups.Contains(group))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ContainsAll(this ObjectGroupsConfig objectGroups, TargetingGroupsConfig targetingGroups)
        {
            foreach (var group in targetingGroups.Groups)
            {
                if (objectGroups.Groups.Contains(group) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool ContainsAll(this TargetingGroupsConfig targetingGroups, ObjectGroupsConfig objectGroups )
        {
            foreach (var group in objectGroups.Groups)
            {
                if (targetingGroups.Groups.Contains(group) == false)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
