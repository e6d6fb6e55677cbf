namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that object that counts for an in-match quest.
    /// </summary>
    public interface IQuestElementAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
