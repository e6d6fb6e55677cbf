namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Explicit spaced values keep stored configs stable when new destination types are inserted.
    /// </summary>
    [System.Serializable]
    public enum ProjectileDestinationType
    {
        /// <summary>
        /// траектория выпущенной пули не зависит от дистанции до объекта 
        /// </summary>
        ToFireDirection = 0,
        /// <summary>
        /// траектория выпущенной пули всегда зависит от выбранного объекта. Расстояние вычисляемое
        /// во время выстрела будет ограичено величиной задежек в массиве траекторий
        /// </summary>
        ToTargetWithClamp = 10,
        /// <summary>
        /// траектория выпущенной пули всегда зависит от выбранного объекта. Расстояние вычисляемое
        /// во время выстрела будет не ограичено(боезапас всегда будет равен оставшемуся до цели расстоянию)
        /// </summary>
        ToTargetWithoutClamp = 20

    }
}
