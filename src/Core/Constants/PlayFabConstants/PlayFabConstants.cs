/*
 * String keys for PlayFab data: a quest info key, statistic and leaderboard names, title data
 * entries and user read-only data entries. Code looks entries up by these exact strings, so
 * changing a value makes the client read a different entry. OffersConfig, for one, reads its table
 * under OFFERS_COOLDOWNS.
 */
namespace Core.Constants.PlayFabConstants
{
    public static class PlayFabQuests
    {
        public const string QuestInfoKey = "userQuestsInfo";
    }

    /// <summary>
    /// Names of player statistics and of a leaderboard; MMR_RATING and MMR_LEADERBOARD are separate
    /// keys.
    /// </summary>
    public static class PlayFabStatistics
    {
        public const string MMR_RATING = "mmrRating";
        public const string RANK = "rank";
        public const string MMR_LEADERBOARD = "MMRstat";
    }

    /// <summary>
    /// Keys of title data, which PlayFab holds once for the whole game rather than per player.
    /// </summary>
    public static class PlayFabTitleData
    {
        public const string GAME_OPTIONS = "GameOptions";
        public const string LEVEL_EXPERIENCE = "LevelsExperience";
        public const string SEASONS_DATA = "SeasonsData";
        public const string CHIPS_INFO = "chipsInfo";
        public const string CHIPS_LEVEL_EXPERIENCES = "ChipsLevelEx";
        public const string MINIMAL_VERSION = "minimalBuildVersion";
        public const string MINIMAL_VERSION_RELIASE = "minimalBuildVersionReliase";
        public const string UNLOCKABLE_ITEMS_INFO = "unlockableItemsInfo";
        public const string ADS_OPTIONS = "adsOtrions";
        public const string DAILY_REWARDS = "DailyRewards";
        public const string CHARACTERS_UNLOCK_LEVELS = "CharsUnlockLevels";
        public const string CHANGE_NAME_PRICE = "changeNamePrice";
        public const string GUN_OPTIONS = "GunOptions";
        public const string UPGRADABLE_ITEMS = "upgradableItems";
        public const string ADS_SETTINGS = "adsSettings";
        public const string OFFERS_COOLDOWNS = "offerCooldowns";
    }

    /// <summary>
    /// Keys of per-player data that the client can read while only the server writes it.
    /// </summary>
    public static class PlayFabUserReadOnlyData
    {
        public const string SEASON_STATS = "SeasonStats";
        public const string ADS_INFO = "adsInfo";
        public const string USER_LEVEL = "level";
        public const string CHARACTER_GRANTING_INFO = "CharacterGrantInfo";
        public const string WORSHOP_PLAYER_INFO = "workshopInfo";
        public const string OFFERS_INFO = "offersInfo";
        public const string MINERS_INFO = "minersInfo";
    }
}
