namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that casts a skill when its owner dies.
    /// </summary>
    public interface ICastSkillOnDeathAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
