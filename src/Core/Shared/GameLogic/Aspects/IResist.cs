namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// A resist held by an object's resists container.
    /// </summary>
    public interface IResist
    {
    }
}
