namespace Core.Shared.GameLogic.Aspects
{

    /// <summary>
    /// Skill cast stages; in PreCast objects can still modify the current cast.
    /// </summary>
    public enum CastSkillProccesStage
    {
        /// <summary>
        /// Перед каст, этот стадия самая удачная можно создавать объекты которые будут создавать модификацию на текущей каст скилл процесса.
        /// </summary>
        PreCast,        
    }
}
