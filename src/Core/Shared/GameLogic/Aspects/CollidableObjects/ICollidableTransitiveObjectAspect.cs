namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    /// <summary>
    /// Aspect that collidable object that units can pass through.
    /// </summary>
    public interface ICollidableTransitiveObjectAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
