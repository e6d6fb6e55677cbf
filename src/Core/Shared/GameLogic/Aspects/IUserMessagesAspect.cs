namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that in-match messages of the user.
    /// </summary>
    public interface IUserMessagesAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
