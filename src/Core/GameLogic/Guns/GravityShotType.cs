namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Serializable with an explicit value of zero, so new shot types can be appended without
    /// shifting stored data.
    /// </summary>
    [System.Serializable]
    public enum GravityShotType
    {
        /// <summary>
        /// Скорость летения пули не меняется, меняется только угол между осью ствола и направлением пули. 
        /// Дальность стрельбы будет ограниченна только размером массива траекторий.
        /// </summary>
        ConstantAngle = 0,
    }
}
