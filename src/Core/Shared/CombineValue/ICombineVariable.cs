namespace Core.Shared.CombineValue
{
    /// <summary>
    /// A variable combined from several sources.
    /// </summary>
    public interface ICombineVariable
    {
    }
}
