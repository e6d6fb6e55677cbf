namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that bonus object that applies its affectors to the one who picks it up.
    /// </summary>
    public interface IBonusAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
