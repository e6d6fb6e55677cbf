/*
 * Serializable filter that reacts to any collision or only to game objects.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    using System;

    [System.Serializable]
    public enum CollisionConditionMonitorObjectsType
    {
        AnyCollision = 0, 
        GameObjects = 10, 
    }
}
