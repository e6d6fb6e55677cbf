namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// A condition checked between a caster and a target.
    /// </summary>
    public interface ICondition
    {
    }
}
