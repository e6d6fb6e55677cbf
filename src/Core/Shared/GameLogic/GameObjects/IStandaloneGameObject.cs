namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// A game object that lives on the client alone, without a network object.
    /// </summary>
    public interface IStandaloneGameObject
    {
    }
}
