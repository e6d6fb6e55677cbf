/*
 * Movement modes: toward a point, toward a target, or one of two teleport variants.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    [System.Serializable]
    public enum MoveToObject
    {
        MovableToPoint = 0,
        MovableToTarget,
        Teleport,
        ClientSimulatedTeleport
    }
}
