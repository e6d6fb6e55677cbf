namespace Core.Configs
{
    /// <summary>
    /// Menu paths under which the config assets are created in the editor.
    /// </summary>
    public static class ConfigurationsMenu
    {
        public const string MENU_NAME = "Configurations";
        public const string INTERNAL_ADS_MENU = "Internal Ads";
    }
}
