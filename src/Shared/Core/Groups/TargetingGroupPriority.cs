/*
 * Serializable entry that gives a TargetingGroupsConfig a name and a priority value.
 * TargetingConfig holds an array of these.
 */
using System;
using Shared.Core.Groups;
using UnityEngine;


namespace Shared.Core.Groups
{
    [Serializable]
    public class TargetingGroupPriority
    {
        public string Name;
        public float PriorityValue;
        public TargetingGroupsConfig TargetingGroup;
    }
}
