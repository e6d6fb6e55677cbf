/*
 * Tower type, state and rotation enums, with helpers that classify types and convert type arrays
 * to and from strings for RPC calls.
 */
using UnityEngine;

public class Tower
{
    public static bool IsMineType(Type t)
    {
        switch (t)
        {
            case Type.Type_Bomb:
            case Type.Type_CI_Mine:
            case Type.Type_Ult_Mine:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true for the same three types as IsMineType.
    /// </summary>
    public static bool IsInfinityType(Type t)
    {
        switch (t)
        {
            case Type.Type_Bomb:
            case Type.Type_CI_Mine:
            case Type.Type_Ult_Mine:
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// Values are explicit and not contiguous, so casting an arbitrary int can produce a value with
    /// no named member.
    /// </summary>
    public enum Type
    {
        Type_Ground = 0,
        Type_Air = 1,
        Type_Rocket = 2,
        Type_Tesla = 3,
        Type_Flamethrower = 4,
        Type_Universal = 5,
        Type_Bomb = 6,
        Type_Teleport = 8,
        Type_Gum = 9,
        Type_Unknown = 10,
        Type_Ult_Mine = 31,
        Type_CI_Mine = 32
    }

    public enum State
    {
        STATE_Idle = 0,

        STATE_Attack,

        STATE_Stoped
    }

    public enum RotationType
    {
        RotType_Ground = 0,
        RotType_Air,
        RotType_None
    }

    #region PunRPC compatible conversion Stings<->TowerType array

    public static Type StringToTowerType(string stringType)
    {
        // Enum.Parse is case-sensitive here and throws on unknown names. It also accepts numeric
        // strings.
        return (Type)System.Enum.Parse(typeof (Tower.Type), stringType);
    }

    public static Type[] StringToTowerType(string[] stringsType)
    {
        // Null input gives an empty array. A null or unknown element throws and aborts the whole
        // conversion.
        if (stringsType == null)
            return new Type[] {};

        var towers = new Type[stringsType.Length];

        for (var i = 0; i < stringsType.Length; i++)
        {
            towers[i] = StringToTowerType(stringsType[i]);
        }
        return towers;
    }

    public static string[] TowersToStrings(Type[] towers)
    {
        // Null input throws. Member names are written, so StringToTowerType reverses the
        // conversion.
        var stringsType = new string[towers.Length];

        for (var i = 0; i < towers.Length; i++)
        {
            stringsType[i] = towers[i].ToString();
        }

        return stringsType;
    }

    #endregion
}
