namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Aspect that the rabbit's ultimate.
    /// </summary>
    public interface IRabbitUltCharacterAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
