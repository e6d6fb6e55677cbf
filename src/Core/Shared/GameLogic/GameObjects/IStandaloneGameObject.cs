namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// A game object that lives on the client alone, without a network object (tutorial objects).
    /// </summary>
    public interface IStandaloneGameObject : IGameObject
    {
    }
}
