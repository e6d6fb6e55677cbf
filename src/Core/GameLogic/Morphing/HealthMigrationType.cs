namespace Core.GameLogic.Morphing
{
    /// <summary>
    /// Last follows the real options and marks the end of the list, e.g. for counting members.
    /// </summary>
    public enum HealthMigrationType
    {
        /// <summary>
        /// Игнорировать жизни
        /// </summary>
        Ignore,
        /// <summary>
        /// Абсолютное значение жизней
        /// </summary>
        Absolute,
        /// <summary>
        /// Процент отношение жизней
        /// </summary>
        Percent,
        Last
    }
}
