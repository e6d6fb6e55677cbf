namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that shows the visuals of cast skills.
    /// </summary>
    public interface ISkillVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
