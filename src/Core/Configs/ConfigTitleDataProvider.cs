namespace Core.Configs
{
    /// <summary>
    /// Names a config's data in the title data loaded from PlayFab: its key, whether the key must
    /// be there, and whether the data is a table.
    /// </summary>
    public class ConfigTitleDataProvider : IGameDataProvider
    {
        private readonly string key;
        private readonly bool required;
        private readonly bool isTable;

        public ConfigTitleDataProvider(string key, bool required, bool isTable)
        {
            this.key = key;
            this.required = required;
            this.isTable = isTable;
        }
    }
}
