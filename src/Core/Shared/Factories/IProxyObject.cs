namespace Core.Shared.Factories
{
    using global::Shared.UnityHelpers;


    using global::Core.Shared.GameLogic.Behaviours   ;
    

    /// <summary>
    /// Gives access to the proxy object standing in for the target; covariant in its interface
    /// type.
    /// </summary>
    public interface IProxyTarget<out TInterface>
    {    
        TInterface ProxyObject { get; }
    }

    /// <summary>
    /// PreReleaseCache runs before the cached object is released.
    /// </summary>
    public interface IProxyObject<TInterface>
    {
        TInterface ReferenceObject { get; set; }

        void PreReleaseCache();
    }

    /// <summary>
    /// Objects kept in a cache; they get a Unity instance ID and transform through the base
    /// interfaces.
    /// </summary>
    public interface IUseCache : IMonoBehaviour, IHasInstanceID, IHasTransform
    {
        void InitializeCache();

        /// <summary>
        /// Действия необходимые для Release. 
        /// Методы вызывается когда со сцены удаляется объект(через функцию DestroyInCache)
        /// в методе нормально что-то чистить и нармельно удалять ссылки, но НЕ И ТОЛЬКО!!!
        /// </summary>          
        void ReleaseCache();

        /// <summary>
        /// Tells the cache whether to disable or destroy this object.
        /// </summary>
        CacheObjectReceiveType CacheObjectReceiveType { get; }
    }
}
