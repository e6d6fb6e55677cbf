/*
 * Serializable choice of reacting on enter, on exit, or on both.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    [System.Serializable]
    public enum CollisionConditionMonitorDetectionType
    {
        OnEnter = 0, 
        OnExit = 10, 
        OnEnterAndExit = 20
    } 
}
