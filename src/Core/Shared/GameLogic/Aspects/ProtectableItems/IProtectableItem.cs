namespace Core.Shared.GameLogic.Aspects.ProtectableItems
{
    /// <summary>
    /// Aspect that item that a team protects.
    /// </summary>
    public interface IProtectableItem : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
