/*
 * Converts an Equipment into a flat dictionary keyed by short codes, and converts that dictionary
 * back. Each gun is stored under "G" plus its index, with the gun count under "GC"; the other
 * lists are stored as cloned values. Reading back falls back per field: a missing or wrongly typed
 * list becomes an empty array, a missing character becomes a default id, and guns that fail to
 * load are logged and skipped.
 */
using System.Collections.Generic;
using Shared.Models;

public class PhotonEquipment
{
	const string EQUIP_CODE_CHARACTER = "CH";
	const string EQUIP_CODE_CLOTHES = "CL";

	const string EQUIP_CODE_TALENTS = "TL";
	const string EQUIP_CODE_TALENTS_LEVELS = "TE";
	const string EQUIP_CODE_CONSUMABLE_ITEMS = "CI";
	const string EQUIP_CODE_REINFORCEMENTS = "RI";
	const string EQUIP_CODE_ABILITIES = "AB";
	const string EQUIP_CODE_TOWERS = "TW";

    const string EQUIP_CODE_GUNS_COUNT = "GC";
    const string EQUIP_CODE_GUN_DATA = "G";
    public static void Init()
	{
	}

	public static Dictionary<string, object> EquipToDict(Equipment equipment)
	{
		var result = new Dictionary<string, object>();
        // The stored Clone() results are read back by ParceEquipBase only when they are string[];
        // any other type reads as empty.
        GunsToDict(equipment.specificGuns, ref result);
		result [EQUIP_CODE_TOWERS] = equipment.towers.Clone();
		result [EQUIP_CODE_ABILITIES] = equipment.abilities.Clone();
		result [EQUIP_CODE_REINFORCEMENTS] = equipment.reinforcement.Clone();
		result [EQUIP_CODE_TALENTS] = equipment.talents.Clone();
		result [EQUIP_CODE_TALENTS_LEVELS] = equipment.talentsLevels.Clone();
		result [EQUIP_CODE_CONSUMABLE_ITEMS] = equipment.consumableItems.Clone();
		result [EQUIP_CODE_CLOTHES] = equipment.clothes.Clone();
		result [EQUIP_CODE_CHARACTER] = equipment.characterId;
		return result;
	}

	/// <summary>
	/// A null dictionary gives Equipment.Empty. The second constructor argument is always passed as
	/// an empty string.
	/// </summary>
	public static Equipment DictToEquip(Dictionary<string, object> equipData)
	{
		if (equipData == null)
			return Equipment.Empty;

		var character = ParceEquipCharacter(equipData);
		var talentsIds = ParceEquipBase(equipData, EQUIP_CODE_TALENTS);
		var levels = ParceEquipBase(equipData, EQUIP_CODE_TALENTS_LEVELS);
		var consumableItems = ParceEquipBase(equipData, EQUIP_CODE_CONSUMABLE_ITEMS);
		var abilities = ParceEquipBase(equipData, EQUIP_CODE_ABILITIES);
		var towers = ParceEquipBase(equipData, EQUIP_CODE_TOWERS);
		var reinforcements = ParceEquipBase(equipData, EQUIP_CODE_REINFORCEMENTS);
		var clothes = ParceEquipBase(equipData, EQUIP_CODE_CLOTHES);
		var guns = ParceEquipGuns(equipData).ToArray();

        return new Equipment(
			character, 
			"", 
			towers, 
			abilities, 
			guns, 
			reinforcements, 
			talentsIds, 
			levels, 
			consumableItems, 
			clothes);
	}

    /// <summary>
    /// For example, two guns produce "G0", "G1" and "GC" = 2.
    /// </summary>
    private static void GunsToDict(IEnumerable<InGameGunModel> guns, ref Dictionary<string, object> equipData)
    {
        var i = 0;
        foreach (var gun in guns)
        {
            equipData[EQUIP_CODE_GUN_DATA+i] = gun.Serialize();
            i++;
        }
        equipData[EQUIP_CODE_GUNS_COUNT] = i;
    }

	static string[] ParceEquipBase(Dictionary<string, object> equipData, string code)
	{
		if (equipData != null && equipData.ContainsKey(code))
		{
			// A missing key or a value that is not string[] is logged, and an empty array is
			// returned.
			var arr = equipData[code] as string[];
			if (arr != null)
				return arr;
		}
		Core.Debug.LogPlayFab("Can't parse equip array, code: "+code);
		return new string[]{};
	}

    private static List<InGameGunModel> ParceEquipGuns(Dictionary<string, object> equipData)
    {
        var result = new List<InGameGunModel>();
        if (equipData != null && equipData.ContainsKey(EQUIP_CODE_GUNS_COUNT))
        {
            // "GC" must hold a boxed int. This cast sits outside the per-gun try.
            var numGuns = (int)equipData[EQUIP_CODE_GUNS_COUNT];

            for (var i = 0; i < numGuns; i++)
                try
                {
                    // Missing gun keys are skipped silently and failed deserializations are
                    // logged, so the result can be shorter than the count. Each entry is read as
                    // Dictionary<string, string>.
                    if (equipData.ContainsKey(EQUIP_CODE_GUN_DATA + i))
                    {
                        var gunData = equipData[EQUIP_CODE_GUN_DATA + i] as Dictionary<string, string>;

                        var gun = InGameGunModel.Deserialize(gunData);
                        result.Add(gun);
                    }
                }
                catch (System.Exception ex)
                {
                    Core.Debug.LogErrorPlayFab("can't load gun: " + ex);
                }

            return result;
        }
        Core.Debug.LogErrorPlayFab("Can't parse reinforcements!");
        return result;
    }

	static string ParceEquipCharacter(Dictionary<string, object> equipData)
	{
		if (equipData != null && equipData.ContainsKey(EQUIP_CODE_CHARACTER))
		{
			var character = equipData[EQUIP_CODE_CHARACTER] as string;
			if (character != null)
				return character;
		}
		Core.Debug.LogErrorPlayFab("Can't parse characterId!");
		// Falls back to "Character-Tank" when the character entry is missing or not a string.
		return "Character-Tank";
	}
}
