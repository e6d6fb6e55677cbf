/// <summary>
/// Short string keys for Photon player custom properties (PLAYERCODE_) and room custom properties
/// (ROOMCODE_), read and written by these exact strings.
/// </summary>
public static class PhotonConstants
{
    public const string PLAYERCODE_PLAYFABID = "PfId";
    public const string PLAYERCODE_RANK = "Rk";
    public const string PLAYERCODE_EQUIPMENT = "Eq";
    public const string PLAYERCODE_GROUP_NAME = "Gp";
    public const string PLAYERCODE_GROUP_USERS = "GpUs";
    public const string PLAYERCODE_READY_TO_MATCH = "RTM";
    public const string PLAYERCODE_LOADED = "Ldd";
    public const string PLAYERCODE_NEED_SYNCH = "NSh";
    public const string PLAYERCODE_MASTER_RATING = "pMR";
    /// <summary>
    /// Named as a prefix and ending in a hyphen, so it starts a longer key rather than being a full
    /// key.
    /// </summary>
    public const string ROOMCODE_INGAME_MONEY_PREFIX = "MG-";
    public const string ROOMCODE_TYPE = "RT";
    public const string ROOMCODE_MATCH_TYPE = "MT";
    /// <summary>
    /// Same prefix pattern as ROOMCODE_INGAME_MONEY_PREFIX, with its own distinct text.
    /// </summary>
    public const string ROOMCODE_PLAYER_INFO_PREFIX = "PI-";
    public const string ROOMCODE_MATCH_PLAYERS_LIST = "MPL";
    public const string ROOMCODE_PLAYER_LEAVED = "Plv";
    public const string ROOMCODE_LEVEL_NAME = "LvNm";
    public const string ROOMCODE_AI = "AIEn";
    public const string ROOMCODE_IS_IN_GAME = "InGm";
    public const string ROOMCODE_GAME_STARTED = "GmSt";
    public const string ROOMCODE_GAME_FINISHED = "GmFn";
    public const string ROOMCODE_IN_GAME_USERS_LIST = "IGUL";
}
