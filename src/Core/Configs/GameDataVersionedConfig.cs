using UnityEngine;

namespace Core.Configs
{
    /// <summary>
    /// Config asset whose data and version are given by the subclass (usually from the server).
    /// </summary>
    public abstract class GameDataVersionedConfig<T> : ScriptableObject
    {
        public T Data => GetConfigData();

        /// <summary>
        /// Version of the data; 0 when the subclass keeps no version.
        /// </summary>
        public virtual int GetConfigVersion(bool force = false)
        {
            return 0;
        }

        protected abstract T GetConfigData();
    }
}
