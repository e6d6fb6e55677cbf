using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Configs
{
    /// <summary>
    /// Config asset holding a table of rows read as JSON from its data provider.
    /// </summary>
    public abstract class GameTableVersionedConfig<T> : ScriptableObject
    {
        public abstract IGameDataProvider DataProvider { get; }

        /// <summary>
        /// The rows; empty when the provider has no data. A provider that is not a table gives
        /// its one object as the only row.
        /// </summary>
        public List<T> GetTable()
        {
            var provider = DataProvider;
            var data = provider.GetData();
            if (string.IsNullOrEmpty(data))
            {
                return new List<T>();
            }

            return provider.IsTable
                ? JsonConvert.DeserializeObject<List<T>>(data)
                : new List<T> { JsonConvert.DeserializeObject<T>(data) };
        }
    }
}
