namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// A skill being cast, reported with each stage of its casting.
    /// </summary>
    public interface ICastSkillProcces
    {
    }
}
