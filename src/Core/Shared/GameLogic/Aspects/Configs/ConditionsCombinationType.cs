/*
 * Serializable choice of combining several conditions with And or with Or.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    [System.Serializable]
    public enum ConditionsCombinationType
    {
        And = 0,
        Or = 1
    }
}
