namespace Core.Metrica
{
    /// <summary>
    ///  Последовательность завершения боя [5 урок, 3 метрика]
    /// </summary>
    public struct BattleFinishResult
    {
        /// <summary>
        /// В битве. Id битвы.
        /// </summary>
        public string BattleId;
        /// <summary>
        /// В битве. Результат битвы. BattleResult
        /// </summary>
        public string PlayerResult;
        /// <summary>
        /// Длительность битвы. В секундах.
        /// </summary>
        public int Duration;
        /// <summary>
        /// В битве. Id Героя.
        /// </summary>
        public string Hero;
        /// <summary>
        /// В битве. Количество совершенных убийств.
        /// </summary>
        public int Kills;
        /// <summary>
        /// В битве. Количество смертей.
        /// </summary>
        public int Deaths;
        /// <summary>
        /// В битве. Id игрового режима. BattleType
        /// </summary>
        public string GameMode;

        /// <summary>
        /// Причина завершения. Reason
        /// Например: Match, Giveup
        /// </summary>
        public string FinishReason;
        /// <summary>
        ///  Тип завершения матча. EndType Например: Quit, Normal.
        /// </summary>
        public string EndType;
        /// <summary>
        ///  В битве. Место в команде.
        ///  0 - Неизвестное положение, 1 - команда первая, 2 - вторая
        /// </summary>
        public int PlaceInTeam;
        /// <summary>
        /// Награда в этой битве. За победу, убийства, капт и т.д.
        /// </summary>
        public int XpReward;
        /// <summary>
        /// Награда в этой битве. За победу, убийства, капт и т.д.
        /// </summary>
        public int SoftRaward;
        /// <summary>
        /// Урон, нанесенный за матч.
        /// </summary>
        public int Damage;
    }
}
