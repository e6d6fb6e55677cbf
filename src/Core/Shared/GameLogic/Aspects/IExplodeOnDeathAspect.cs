namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that explodes when its owner dies.
    /// </summary>
    public interface IExplodeOnDeathAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
