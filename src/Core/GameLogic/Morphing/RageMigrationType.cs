namespace Core.GameLogic.Morphing
{
    /// <summary>
    /// Mirrors HealthMigrationType; Last again marks the end of the list.
    /// </summary>
    public enum RageMigrationType
    {
        /// <summary>
        /// Игнорировать рагу
        /// </summary>
        Ignore,
        /// <summary>
        /// Абсолютное значение раги
        /// </summary>
        Absolute,
        /// <summary>
        /// Процент отношение раги
        /// </summary>
        Percent,
        Last
    }
}
