namespace Core.Shared.Factories
{
    /// <summary>
    /// Spaced explicit values keep serialized cache settings stable.
    /// </summary>
    [System.Serializable]
    public enum CacheObjectReceiveType
    {
        /// <summary>
        /// Объекты будем реализовывать только через деактивацию объекта. 
        /// </summary>
        DisableInCache = 0,
        /// <summary>
        /// Объекты мы будем деактивировать и удалять из кэша, чтобы избежать ещё сильно большего отепления
        /// при активации мы следует не изменять свойства родительского объекта(pozition, rotation, scale), поэтому 
        /// </summary>
        DestroyInCache = 10
    }
}
