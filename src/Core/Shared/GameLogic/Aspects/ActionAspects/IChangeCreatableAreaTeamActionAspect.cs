namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Aspect that changes the team of a creatable area.
    /// </summary>
    public interface IChangeCreatableAreaTeamActionAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
