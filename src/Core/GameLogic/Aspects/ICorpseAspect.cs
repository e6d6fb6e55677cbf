namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that leaves a corpse when its owner dies.
    /// </summary>
    public interface ICorpseAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
