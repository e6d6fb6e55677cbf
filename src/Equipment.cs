/*
 * Holds one character's loadout as arrays of string ids, and keeps guns in two synchronized forms:
 * an id array and, built lazily, the matching InGameGunModel objects looked up in the PlayFab gun
 * inventory. Either gun setter rewrites the id array. The id setter also drops ids the inventory
 * lacks and clears the model cache, which the specificGuns getter rebuilds and, outside in-game
 * states, refreshes from the inventory on each read. Serialize and Deserialize map fields to a
 * JsonObject whose values are each a JSON-encoded string array, with map and characterId wrapped
 * as one-element arrays.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;
using Shared.Models;
using System;

public class Equipment
{
    public const int CONSUMABLE_ITEMS_MAX_COUNT = 2;
    public const int TALENTS_MAX_COUNT = 8;
    /// <summary>
    /// A loadout with fewer abilities than this counts as incomplete in EquipmentManager's checks.
    /// </summary>
    public const int ABILITIES_MAX_COUNT = 3;
    /// <summary>
    /// EquipmentManager sums reinforcement, tower and gun counts against this limit. Below player
    /// level CHECK_FULL_INVENTORY_LEVEL the lower EQUIPMENT_MAX_COUNT_LOW_LEVEL of 2 applies
    /// instead.
    /// </summary>
    public const int EQUIPMENT_MAX_COUNT = 4;
    public const int EQUIPMENT_MAX_COUNT_LOW_LEVEL = 2;
    /// <summary>
    /// A player level below 4 also makes EquipmentManager empty the talents when it applies a
    /// loadout.
    /// </summary>
    public const int CHECK_FULL_INVENTORY_LEVEL = 4;

    public Equipment()
    {

    }

    /// <summary>
    /// Assigning guns goes through SetNewGuns, so ids not found in the local gun inventory are
    /// dropped here.
    /// </summary>
    public Equipment(string characterId, string map, string[] towers, string[] abilities, string[] guns, string[] reinforcement, string[] talents, string[] talentsLevels, string[] consumableItems, string[] clothes)
    {
        this.characterId = characterId;
        this.map = map;
        this.towers = towers;
        this.abilities = abilities;
        this.guns = guns;
        this.reinforcement = reinforcement;
        this.talents = talents;
        this.talentsLevels = talentsLevels;
        this.consumableItems = consumableItems;
        this.clothes = clothes;
    }

    /// <summary>
    /// Sets both gun forms at once from the models; the model array is stored as given, not copied.
    /// </summary>
    public Equipment(string characterId, string map, string[] towers, string[] abilities, InGameGunModel[] specificGuns, string[] reinforcement, string[] talents, string[] talentsLevels, string[] consumableItems, string[] clothes)
    {
        this.characterId = characterId;
        this.map = map;
        this.towers = towers;
        this.abilities = abilities;
        this.specificGuns = specificGuns;
        this.reinforcement = reinforcement;
        this.talents = talents;
        this.talentsLevels = talentsLevels;
        this.consumableItems = consumableItems;
        this.clothes = clothes;
    }

    /// <summary>
    /// Fields missing from jsonObj come out as empty arrays, while map and characterId stay null
    /// when absent.
    /// </summary>
    public Equipment(JsonObject jsonObj, bool withCharacterId = false)
    {
        Deserialize(jsonObj, withCharacterId);
    }

    /// <summary>
    /// Builds a new instance on each read, with empty strings and non-null empty arrays, so callers
    /// can read Length without null checks and changing one result never affects another.
    /// </summary>
    public static Equipment Empty
    {
        get
        {
            return new Equipment()
            {
                characterId = string.Empty,
                map = string.Empty,
                towers = new string[0],
                abilities = new string[0],
                guns = new string[0],
                reinforcement = new string[0],
                talents = new string[0],
                talentsLevels = new string[0],
                consumableItems = new string[0],
                clothes = new string[0]
            };
        }
    }

    public string characterId { get; set; }
    public string map { get; set; }
    public string[] towers { get; set; }
    public string[] abilities { get; set; }
    public string[] reinforcement { get; set; }
    public string[] talents { get; set; }
    public string[] talentsLevels { get; set; }
    public string[] consumableItems { get; set; }
    public string[] clothes { get; set; }
    /// <summary>
    /// Ids of equipped guns. The setter keeps only ids the local inventory knows, in input order.
    /// </summary>
    public string[] guns
    {
        get
        {
            return _gunsCache;
        }
        set
        {
            SetNewGuns(value);
        }
    }
    public InGameGunModel[] specificGuns
    {
        // Outside any in-game state, each read swaps cached models for the inventory's current
        // objects with the same GunId; in game, the first resolved set is kept. Returns an empty
        // array when no gun ids were ever set.
        get
        {
            if (_specificGunsCache == null)
            {
                ConverteStringGunsToGunItems();
            }

            if (!GameState.AnyIngameState())
            {
                UpdateCachedGuns();
            }

            return _specificGunsCache != null ? _specificGunsCache : new InGameGunModel[0];
        }
        set
        {
            SetNewGuns(value);
        }
    }


    private string[] _gunsCache;
    /// <summary>
    /// Null means not yet resolved. Any change of ids through the string setter resets it to null.
    /// </summary>
    private InGameGunModel[] _specificGunsCache { get; set; }


    /// <summary>
    /// Id arrays are shallow copies and gun models are shared, but the model array itself is new,
    /// so UpdateCachedGuns writing into one copy's array leaves the other untouched.
    /// </summary>
    public Equipment Clone()
    {
        var equipment = new Equipment();

        equipment.map = map;
        equipment.characterId = characterId;
        equipment.towers = towers.Clone() as string[];
        equipment.abilities = abilities.Clone() as string[];
        equipment.reinforcement = reinforcement.Clone() as string[];
        equipment.talents = talents.Clone() as string[];
        equipment.talentsLevels = talentsLevels.Clone() as string[];
        equipment.consumableItems = consumableItems.Clone() as string[];
        equipment.clothes = clothes.Clone() as string[];
        equipment._gunsCache = _gunsCache.Clone() as string[];
        if (_specificGunsCache != null)
        {
            equipment._specificGunsCache = new InGameGunModel[_specificGunsCache.Length];
            for (int i = 0; i < equipment._specificGunsCache.Length; i++)
            {
                equipment._specificGunsCache[i] = _specificGunsCache[i];
            }
        }

        return equipment;
    }

    /// <summary>
    /// Compares every field, talents and gun models included. Reading specificGuns here may resolve
    /// or refresh the model caches of both objects.
    /// </summary>
    public bool Equals(Equipment e)
    {
        if (e == null)
        {
            return false;
        }

        if (map != e.map || characterId != e.characterId ||
            !Equals(towers, e.towers) || !Equals(abilities, e.abilities) ||
            !Equals(reinforcement, e.reinforcement) || !Equals(talents, e.talents) ||
            !Equals(talentsLevels, e.talentsLevels) || !Equals(clothes, e.clothes) ||
            !Equals(consumableItems, e.consumableItems) || !InGameGunModel.Equals(specificGuns, e.specificGuns))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Compares only what is visible on the character: its id, clothes and guns.
    /// </summary>
    public bool EqualsVisual(Equipment e)
    {
        if (e == null)
        {
            return false;
        }

        if (characterId != e.characterId || !Equals(clothes, e.clothes) || !InGameGunModel.Equals(specificGuns, e.specificGuns))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each value is the JSON text of a string array, so towers ["a"] is stored as the string
    /// ["a"]. Talents and talentsLevels are not written, and characterId is written only when
    /// withCharacterId is set.
    /// </summary>
    public JsonObject Serialize(bool withCharacterId = false)
    {
        JsonObject dict = new JsonObject();

        EmbedArray(new string[] { map }, "map", dict);
        EmbedArray(towers, "towers", dict);
        EmbedArray(abilities, "abilities", dict);
        EmbedArray(guns, "guns", dict);
        EmbedArray(reinforcement, "reinforcement", dict);
        EmbedArray(consumableItems, "consumables", dict);

        if (withCharacterId)
        {
            EmbedArray(new string[] { characterId }, "characterId", dict);
        }

        EmbedArray(clothes, "clothes", dict);

        return dict;
    }

    /// <summary>
    /// Overwrites each array field, and absent keys become empty arrays. Map and characterId change
    /// only when their arrays have an element; otherwise the old values remain.
    /// </summary>
    public void Deserialize(JsonObject jsonObj, bool withCharacterId = false)
    {
        towers = ReachArray("towers", jsonObj);
        abilities = ReachArray("abilities", jsonObj);
        // Goes through the guns setter, so ids absent from the local inventory are dropped.
        guns = ReachArray("guns", jsonObj);
        reinforcement = ReachArray("reinforcement", jsonObj);
        talents = ReachArray("talents", jsonObj);
        talentsLevels = ReachArray("talentsLevels", jsonObj);
        consumableItems = ReachArray("consumables", jsonObj);
        clothes = ReachArray("clothes", jsonObj);

        if (withCharacterId)
        {
            string[] ids = ReachArray("characterId", jsonObj);
            if (ids != null && ids.Length > 0)
                characterId = ids[0];
        }

        string[] tmp = ReachArray("map", jsonObj);
        if (tmp.Length > 0)
            map = tmp[0];
    }

    /// <summary>
    /// Resolves each id through the inventory and stores the model's GunId rather than the input
    /// string. For example, ids a and b with only a known give a one-id cache and a log line for b.
    /// </summary>
    private void SetNewGuns(string[] newGuns)
    {
        _specificGunsCache = null;

        if (newGuns == null)
        {
            _gunsCache = new string[0];
            return;
        }

        List<InGameGunModel> gunsNeedChange = new List<InGameGunModel>(newGuns.Length);
        for (int i = 0; i < newGuns.Length; i++)
        {
            if (SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.ContainsGun(newGuns[i]))
            {
                InGameGunModel gun = SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.GetGun(newGuns[i]);
                gunsNeedChange.Add(gun);
            }
            else
            {
                Core.Debug.Log("<Alert> Can't find gun in inventory! Maybe you search not local user guns?! Gun id: " + newGuns[i]);
            }
        }

        _gunsCache = new string[gunsNeedChange.Count];
        for (int i = 0; i < gunsNeedChange.Count; i++)
        {
            _gunsCache[i] = gunsNeedChange[i].GunId;
        }
    }

    /// <summary>
    /// Keeps the model array and derives the ids from it, so both caches agree without an inventory
    /// lookup.
    /// </summary>
    private void SetNewGuns(InGameGunModel[] newSgGuns)
    {
        _gunsCache = new string[newSgGuns.Length];
        for (int i = 0; i < newSgGuns.Length; i++)
        {
            _gunsCache[i] = newSgGuns[i].GunId;
        }

        _specificGunsCache = newSgGuns;
    }

    /// <summary>
    /// Builds models from the cached ids, skipping and logging any no longer in the inventory. The
    /// cache stays null if no ids were ever set.
    /// </summary>
    private void ConverteStringGunsToGunItems()
    {
        if (_gunsCache != null)
        {
            List<InGameGunModel> _specificGuns = new List<InGameGunModel>(_gunsCache.Length);
            for (int i = 0; i < _gunsCache.Length; i++)
            {
                if (SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.ContainsGun(_gunsCache[i]))
                {
                    InGameGunModel gun = SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.GetGun(_gunsCache[i]);
                    _specificGuns.Add(gun);
                }
                else
                {
                    Core.Debug.Log("<Alert> Can't find gun in inventory! Maybe you search not local user guns?! Gun id: " + _gunsCache[i]);
                }
            }

            _specificGunsCache = _specificGuns.ToArray();
        }
    }

    /// <summary>
    /// Replaces entries in place with the inventory's current objects. Ids no longer in the
    /// inventory keep their old model.
    /// </summary>
    private void UpdateCachedGuns()
    {
        if (_specificGunsCache == null)
        {
            return;
        }
        
        for (int i = 0; i < _specificGunsCache.Length; i++)
        {
            if (SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.ContainsGun(_specificGunsCache[i].GunId))
            {
                _specificGunsCache[i] = SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.GetGun(_specificGunsCache[i].GunId);
            }
        }
    }

    private static void EmbedArray(string[] array, string itemName, JsonObject dict)
    {
        // A null array is written as an empty one, so the key is always present.
        if (array == null)
            array = new string[0];

        dict[itemName] = JsonWrapper.SerializeObject(array);
    }

    /// <summary>
    /// Same encoding as above, for a plain string dictionary.
    /// </summary>
    private static void EmbedArray(string[] array, string itemName, Dictionary<string, string> dict)
    {
        if (array == null)
            array = new string[0];

        dict[itemName] = JsonWrapper.SerializeObject(array);
    }

    /// <summary>
    /// Reverses EmbedArray, so the stored value must be a JSON string rather than an already parsed
    /// array.
    /// </summary>
    private static string[] ReachArray(string itemName, JsonObject dict)
    {
        if (dict == null || !dict.ContainsKey(itemName))
            return new string[0];

        return JsonWrapper.DeserializeObject<string[]>(dict[itemName] as string);
    }

    /// <summary>
    /// Element-wise comparison that depends on order. Either array being null counts as a mismatch.
    /// </summary>
    private bool Equals(string[] a, string[] b)
    {
        if (a == null || b == null) 
            return false;

        if (a.Length != b.Length)
            return false;

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
                return false;
        }

        return true;
    }
}
