using UnityEngine;

namespace Core.Configs
{
    /// <summary>
    /// Config asset holding a table of rows; the subclass names the data provider it is read from.
    /// </summary>
    public abstract class GameTableVersionedConfig<T> : ScriptableObject
    {
        public abstract IGameDataProvider DataProvider { get; }
    }
}
