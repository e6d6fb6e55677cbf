using SolleTia.BackEnd;
using UnityEngine;

namespace Core.Configs
{
    /// <summary>
    /// Reads a config from the title data last loaded from PlayFab, under one key.
    /// </summary>
    public class ConfigTitleDataProvider : IGameDataProvider
    {
        private readonly string key;
        private readonly bool required;

        public ConfigTitleDataProvider(string key, bool required, bool isTable)
        {
            this.key = key;
            this.required = required;
            IsTable = isTable;
        }

        public bool IsTable { get; }

        /// <summary>
        /// A missing key gives null; it is logged as an error only when the key is required.
        /// </summary>
        public string GetData()
        {
            if (PlayFabTitleDataCtrl.TitleData.TryGetValue(key, out var data))
            {
                return data;
            }

            if (required)
            {
                Debug.LogError($"Title data has no key {key}");
            }

            return null;
        }
    }
}
