/// <summary>
/// Global enums for equipment mismatches, in-game buttons, loading screen phases, PlayFab API
/// calls, walkable areas, and spline end-point, orientation and wrap modes.
/// </summary>
public enum EquipedMistmatchElement
{
    Ability = 0,
    Equipment = 1,
}

/// <summary>
/// Values are explicit and grouped: tower buttons 0 to 5, then 10 and 11, then tower and weapon
/// actions from 50.
/// </summary>
public enum IngameButtons
{
    Btn_TowerGround = 0,
    Btn_TowerAir = 1,
    Btn_TowerRocket = 2,
    Btn_TowerTesla = 3,
    Btn_TowerFlame = 4,
    Btn_TowerUniversal = 5,
    Btn_TowerNum = 10,
    Btn_Tactics = 11,
    Btn_CancelTower = 50,
    Btn_UpgradeTower = 51,
    Btn_SellTower = 52,
    Btn_ThrowWeapon = 53,
    Btn_SwitchGun = 54,
}

public enum LoadingScreenState
{
    inActive = 0,
    beforeLoading = 100,
    loading = 200,
    afterLoading = 300,
}

public enum PlayFabAPIMethods
{
    Generic = 0,
    RegisterPlayFabUser = 1,
    LoginWithPlayFab = 2,
    LoginWithDeviceId = 3,
    GetAccountInfo = 4,
    UpdateDisplayName = 5,
    SendAccountRecoveryEmail = 6,
    AddUsernamePassword = 7,
    LinkAndroidDeviceID = 8,
    LinkIOSDeviceID = 9,
    LinkFacebookId = 10,
    LinkGameCenterId = 11,
    UnlinkAndroidDeviceID = 12,
    UnlinkIOSDeviceID = 13,
    UnlinkFacebookId = 14,
    UnlinkGameCenterId = 15,
}

/// <summary>
/// Each value is a single bit (1, then 8 up to 524288), so areas can be OR-ed into a mask; for
/// example WA_Wall1 | WA_Door1 = 16 + 4096 = 4112. Bits 2 and 4 have no member.
/// </summary>
public enum WalkAreas
{
    WA_Default = 1,
    WA_FlyOn = 8,
    WA_Wall1 = 16,
    WA_Wall2 = 32,
    WA_Wall3 = 64,
    WA_Wall4 = 128,
    WA_Wall5 = 256,
    WA_Wall6 = 512,
    WA_Wall7 = 1024,
    WA_Wall8 = 2048,
    WA_Door1 = 4096,
    WA_Door2 = 8192,
    WA_Door3 = 16384,
    WA_Door4 = 32768,
    WA_Door5 = 65536,
    WA_Door6 = 131072,
    WA_Door7 = 262144,
    WA_Door8 = 524288,
}

public enum eEndPointsMode
{
    AUTO = 0,
    AUTOCLOSED = 1,
    EXPLICIT = 2,
}

public enum eOrientationMode
{
    NODE = 0,
    TANGENT = 1,
}

public enum eWrapMode
{
    ONCE = 0,
    LOOP = 1,
}
