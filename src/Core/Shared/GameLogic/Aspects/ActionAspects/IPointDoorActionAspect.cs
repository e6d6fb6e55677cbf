namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Aspect that opens or closes a door with a capture point.
    /// </summary>
    public interface IPointDoorActionAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
