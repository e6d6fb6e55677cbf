namespace Core.Shared.GameLogic.Perks
{
    /// <summary>
    /// A perk that a gun can have active.
    /// </summary>
    public interface IPerk
    {
    }
}
