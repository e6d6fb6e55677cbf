/*
 * Keeps the active character's loadout in one static Equipment, exposes its arrays, and saves and
 * loads through PlayFabEquipmentCtrl. Applying a loadout clones it, validates clothes, empties
 * talents at low player level, configures talent buffs and raises onEquipmentChange, plus
 * onCharacterChange when the character differs. Save skips the backend when a hash of the saved
 * fields matches the last successful save. The remaining helpers scan
 * PlayFabEquipmentCtrl.CharactersEquipments for characters whose stored loadout is missing or
 * incomplete, using Equipment's count limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using UI.UGUI;
using SolleTia;
using SolleTia.Matching;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using SolleTia.CharacterUpgrades;
using Shared.Models;
using PlayFab.Json;

public class EquipmentManager
{
    public static Action onCharacterChange;
    public static Action onEquipmentChange;

    /// <summary>
    /// Starts as Equipment.Empty, so the array properties are non-null before any load.
    /// </summary>
    private static Equipment equipment = Equipment.Empty;
    /// <summary>
    /// Hash of the last loadout the backend accepted; null after a failed save and before any save.
    /// </summary>
    private static int? lastSavedEquipmentHash;

    /// <summary>
    /// These properties return the live arrays, so writing into them changes the current loadout
    /// without raising events.
    /// </summary>
    public static string[] Towers { get { return equipment.towers; } }

    public static string[] Abilities { get { return equipment.abilities; } }

    public static string[] Guns { get { return equipment.guns; } }

    public static string[] Reinforcement { get { return equipment.reinforcement; } }

    public static string[] Talents { get { return equipment.talents; } }

    public static string[] TalentsLevels { get { return equipment.talentsLevels; } }

    public static string[] Clothes { get { return equipment.clothes; } }

    public static string[] ConsumableItems { get { return equipment.consumableItems; } }

    /// <summary>
    /// Prototypes of inventory guns whose GunId is equipped, listed in inventory order, not equip
    /// order.
    /// </summary>
    public static string[] GunClasses
    {
        get
        {
            return PlayFabInventoryGuns.GetGuns().Where(gun => Guns.Contains(gun.GunId)).Select(gun => gun.Prototype).ToArray();
        }
    }

    public static string SelectedCharacterId
    {
        get
        {
            return equipment.characterId;
        }
        set
        {
            SetNewCharacter(value);
        }
    }

    public static string SelectedMapId
    {
        get
        {
            // An unset map falls back to the PlayFab id of the current Photon match type.
            return (string.IsNullOrEmpty(equipment.map) ? PhotonMatchType.MatchTypeToPlayFabId(PhotonMatchType.matchType) : equipment.map);
        }
        private set
        {
            equipment.map = value;
        }
    }


    /// <summary>
    /// Switching the character first may save the old character and apply the new one's stored
    /// loadout, firing events. The given loadout is then applied on top, and onCharacterChange
    /// fires again only if the id then held differs from the given one.
    /// </summary>
    public static void SetNewEquipments(Equipment newEquipment)
    {
        SelectedCharacterId = newEquipment.characterId;
        SetNewEquipmentIternal(newEquipment.Clone());
    }

    /// <summary>
    /// A null array is ignored. Clothes are validated before use, and listeners run inside try, so
    /// a throwing handler is only logged.
    /// </summary>
    public static void SetNewClothes(string[] clothes)
    {
        if (clothes == null)
            return;

        equipment.clothes = PlayFabClothesCtrl.ValidateAndClearClothesArray(clothes);

        PlayFabClothesCtrl.UpdateClothes();

        try
        {
            onEquipmentChange?.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Returns a copy, so callers cannot alter the current loadout.
    /// </summary>
    public static Equipment GetEquipment()
    {
        return equipment.Clone();
    }

    public static Equipment GetCharacterEquipment(string characterId)
    {
        return PlayFabEquipmentCtrl.GetCharacterEquipment(characterId);
    }

    /// <summary>
    /// An unchanged id does nothing. The outgoing character is saved only when one was set and the
    /// equip panel is open; then the new character's stored loadout replaces the current one.
    /// </summary>
    private static void SetNewCharacter(string newCharacter)
    {
        if (equipment.characterId == newCharacter)
            return;
        Debug.Log("Selected character: " + newCharacter);
        if (!string.IsNullOrEmpty(equipment.characterId) && CharacterEquipmentPanel.IsEquipPanelEnabled())
            Save();

        SetNewEquipmentIternal(PlayFabEquipmentCtrl.GetCharacterEquipment(newCharacter));
        // Takes the id from the applied loadout as returned by PlayFabEquipmentCtrl.
        PlayFabEquipmentCtrl.SelectedCharacter = equipment.characterId;
    }

    public static void OnLogOut()
    {
        equipment = Equipment.Empty;
    }

    /// <summary>
    /// Drops guns missing from the inventory, keeping their order, then saves. Save skips the
    /// backend if nothing changed.
    /// </summary>
    public static void ValidateWeapons()
    {
        List<string> allowedWeapons = PlayFabInventoryGuns.GetGunIds();

        var validWeapons = new List<string>();

        foreach (var weapon in equipment.guns)
        {
            if (allowedWeapons.Contains(weapon))
            {
                validWeapons.Add(weapon);
            }
        }

        equipment.guns = validWeapons.ToArray();
        Save();
    }

    public static void Save(Action<bool> callback = null)
    {
        // Without a selected character, the callback gets false at once.
        if (string.IsNullOrEmpty(SelectedCharacterId))
        {
            Debug.LogError("You want Save null character!");
            callback?.Invoke(false);
            return;
        }

        // The hash is taken before the request, so the callback records the state that was sent
        // even if fields change meanwhile.
        int hash = GetEquipmentHash(SelectedCharacterId, SelectedMapId, Towers, Abilities, Guns, Reinforcement, ConsumableItems, Clothes);

        Action<bool> callb = result =>
        {
            // A failure clears the stored hash, so the next Save always reaches the backend.
            lastSavedEquipmentHash = result ? hash : default(int?);
            callback?.Invoke(result);

            if (!result)
            {
                Debug.LogError("Can't save Equip!");
            }
        };

        // Nothing has changed since the last successful save, so success is reported without a
        // request.
        if (lastSavedEquipmentHash != null && lastSavedEquipmentHash.Value == hash)
        {
            callback?.Invoke(true);
            return;
        }
        
        PlayFabEquipmentCtrl.SaveEquipment(SelectedCharacterId, SelectedMapId, Towers, Abilities, Guns, Reinforcement, ConsumableItems, Clothes, callb);
    }

    /// <summary>
    /// Loads every character's loadout, then applies the backend's selected character and reports
    /// the outcome to PlayFabBasicLoader.
    /// </summary>
    public static void Load()
    {
        Action<bool> callback = result =>
        {
            if (!result)
            {
                Debug.LogError("Can't load equipment!");
                PlayFabBasicLoader.Instance.EquipmentResult = false;
            }
            else
            {
                Equipment e = PlayFabEquipmentCtrl.GetCharacterEquipment(PlayFabEquipmentCtrl.SelectedCharacter);

                PlayFabBasicLoader.Instance.EquipmentResult = true;
                SetNewEquipmentIternal(e);
            }
        };

        PlayFabEquipmentCtrl.LoadAll(callback);
    }

    private static void SetNewEquipmentIternal(Equipment newEquipment)
    {
        // Computed before the replacement, because the comparison needs the old character id.
        bool changedCharacter = equipment.characterId != newEquipment.characterId;
        // Cloned so that later edits to the caller's object don't reach the current loadout.
        equipment = newEquipment.Clone();
        equipment.clothes = PlayFabClothesCtrl.ValidateAndClearClothesArray(equipment.clothes);
        // Below level 4, talents are emptied before buffs are configured, so no talent buff
        // applies.
        if (PlayFabUserInfoCtrl.currentLevel < Equipment.CHECK_FULL_INVENTORY_LEVEL)
        {
            equipment.talents = new string[0];
            equipment.talentsLevels = new string[0];
        }

        TalentsBuffManager.ConfigureTalentBuffsForPlayer(equipment.talents, equipment.talentsLevels);

        PlayFabClothesCtrl.UpdateClothes();
        // Both events share one try. If an onEquipmentChange handler throws, onCharacterChange is
        // skipped and the error is logged.
        try
        {
            onEquipmentChange?.Invoke();

            if (changedCharacter && onCharacterChange != null)
            {
                onCharacterChange.Invoke();
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Rebuilds talents from the character's upgrade characteristics at current level 0 or above,
    /// keeping the two arrays paired by index. Buffs are not reconfigured, no event fires, and Save
    /// never sends talents.
    /// </summary>
    public static void UpdateTalents()
    {
        if (PlayFabEquipmentCtrl.SelectedCharacter == null) 
            return;

        var characterUpgradeCharacteristics = PlayFabUpgradeCharacteristicsCtrl.Instance.GetCharacterUpgradeCharacteristics(PlayFabEquipmentCtrl.SelectedCharacter);

        var talents = new List<string>();
        var talentsLevels = new List<string>();

        foreach (var characteristic in characterUpgradeCharacteristics.characteristics)
        {
            if (characteristic.Value.GetCurrentLevel() > -1)
            {
                talents.Add(characteristic.Key);
                talentsLevels.Add(characteristic.Value.ToString());
            }
        }

        equipment.talents = talents.ToArray();
        equipment.talentsLevels = talentsLevels.ToArray();
    }

    /// <summary>
    /// A composed id: character x gives ultimate_x. GetUltimate does the same for any id.
    /// </summary>
    public static string Ultimate
    {
        get
        {
            return "ultimate_" + SelectedCharacterId;
        }
    }

    public static string GetUltimate(string characterId)
    {
        return string.Format("ultimate_{0}", characterId);
    }

    /// <summary>
    /// Returns a new list holding only characterId.
    /// </summary>
    public static List<string> GetCharacterAffectos(string characterId)
    {
        var result = new List<string>()
        {
            characterId
        };

        return result;
    } 

    /// <summary>
    /// Makes sure an available character is selected, adds the Gun-Sword instance when the
    /// inventory has one, it isn't equipped and fewer than 5 slots are used, then saves.
    /// </summary>
    public static void PrepareTutorCombatEquipment(Action<bool> callback)
    {
        if (!PlayFabCharacterCtrl.IsAvailableCharacter(SelectedCharacterId))
        {
            // Setting the id loads the first available character's stored loadout.
            SelectedCharacterId = PlayFabCharacterCtrl.AvaileableCharacters.First();
        }

        const string ACTIVE_GUN = "Gun-Sword";
        if (equipment != null)
        {
            string[] guns = equipment.guns;
            // For example, 1 reinforcement, 2 towers and 1 gun make 4, so the gun is appended as a
            // fifth item.
            int totalSlotsEquiped = equipment.reinforcement.Length + equipment.towers.Length + equipment.guns.Length;
            string gunInstnaceIdNeed = PlayFabInventoryGuns.GetGunInstanceId(ACTIVE_GUN);
            if (!string.IsNullOrEmpty(gunInstnaceIdNeed) && !guns.Contains(gunInstnaceIdNeed) && totalSlotsEquiped < 5)
            {
                var gunsTmp = new string[guns.Length + 1];
                for (int i = 0; i < guns.Length; i++)
                {
                    gunsTmp[i] = guns[i];
                }
                gunsTmp[guns.Length] = gunInstnaceIdNeed;

                // Assigned through the guns setter, which keeps the id only if the inventory
                // resolves it.
                equipment.guns = gunsTmp;
            }
        }

        Save(callback);
    }

    /// <summary>
    /// Changes the map directly without saving. Listeners are invoked outside any try here, so an
    /// exception from a handler reaches the caller.
    /// </summary>
    public static void PrepareWaterDefenseTutorialEquipment()
    {
        equipment.map = "WaterDefence";

        onEquipmentChange?.Invoke();
    }

    /// <summary>
    /// Works on a clone, so the current loadout is unchanged. Guns, clothes and character stay as
    /// equipped.
    /// </summary>
    public static Equipment CombatTutorialFakeEquipment()
    {
        Equipment e = equipment.Clone();
        e.reinforcement = new[] { "reinforce-support" };
        e.towers = new[] { "Type_Ground", "Type_Rocket" };
        e.abilities = new[] { "ability_flame_grenade", "ability_selfheal", "ability_haste" };

        return e;
    }

    public static bool CheckEquipmentWeapons()
    {
        return equipment.guns.Length > 0;
    }

    /// <summary>
    /// PlayFabId is included, so another account's identical loadout gives a different hash. Null
    /// or empty arrays add nothing, and talents are not part of the hash.
    /// </summary>
    private static int GetEquipmentHash(string characterId, string mapId, string[] towers, string[] abilities, string[] guns, string[] reinforcement, string[] consumableItems, string[] clothes)
    {
        string toHash = PlayFabCtrl.PlayFabId + characterId + mapId;
        
        if (towers != null && towers.Length > 0)
        {
            toHash += string.Join(string.Empty, towers);
        }

        if (abilities != null && abilities.Length > 0)
        {
            toHash += string.Join(string.Empty, abilities);
        }

        if (guns != null && guns.Length > 0)
        {
            toHash += string.Join(string.Empty, guns);
        }

        if (reinforcement != null && reinforcement.Length > 0)
        {
            toHash += string.Join(string.Empty, reinforcement);
        }

        if (consumableItems != null && consumableItems.Length > 0)
        {
            toHash += string.Join(string.Empty, consumableItems);
        }

        if (clothes != null && clothes.Length > 0)
        {
            toHash += string.Join(string.Empty, clothes);
        }

        return toHash.GetHashCode();
    }

    /// <summary>
    /// Returns the first rotation character with no stored loadout, or an empty string when each
    /// has one.
    /// </summary>
    public static string GetRotationCharacterWithoutEquipment()
    {
        foreach (var characterId in PlayFabHeroRotationCtrl.Instance.RotationCharacters)
        {
            bool haveCharacter = false;
            foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
            {
                if (characterEquipment.Value.characterId == characterId)
                {
                    haveCharacter = true;
                    break;
                }
            }

            if (!haveCharacter)
            {
                return characterId;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// True when any stored loadout carries this id.
    /// </summary>
    public static bool IsCharacterHasEquipment(string characterId)
    {
        foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
        {
            if (characterEquipment.Value.characterId == characterId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Available characters are checked for a missing loadout only when the counts differ.
    /// Otherwise, or if none is missing, the first stored loadout with no guns wins. For example, 3
    /// available and 2 stored returns the one without an entry.
    /// </summary>
    public static string GetCharacterWithoutEquipment()
    {
        if(PlayFabEquipmentCtrl.CharactersEquipments.Count != PlayFabCharacterCtrl.AvaileableCharacters.Count)
        {
            foreach (var characterId in PlayFabCharacterCtrl.AvaileableCharacters)
            {
                bool haveCharacter = false;
                foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
                {
                    if (characterEquipment.Value.characterId == characterId)
                    {
                        haveCharacter = true;
                        break;
                    }
                }

                if (!haveCharacter)
                {
                    return characterId;
                }
            }
        }

        foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
        {
            if (characterEquipment.Value.guns.Length == 0)
            {
                return characterEquipment.Value.characterId;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Abilities are checked first. The slot total is reinforcement plus towers plus guns: at level
    /// 3 one tower and one gun meet the required 2, while at level 4 the same pair falls short of 4
    /// and gives Equipment. Null means the loadout is complete or no loadout is stored for the id.
    /// </summary>
    public static EquipedMistmatchElement? GetCharacterFullEquipmentMistmatch(string characterId)
    {
        foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
        {
            if (characterEquipment.Value.characterId == characterId)
            {
                if (characterEquipment.Value.abilities.Length < Equipment.ABILITIES_MAX_COUNT)
                {
                    return EquipedMistmatchElement.Ability;
                }
                
                int totalEquipedSlots = characterEquipment.Value.reinforcement.Length + characterEquipment.Value.towers.Length + characterEquipment.Value.guns.Length;
                const int MINIMUM_ITEM_LEVEL = Equipment.CHECK_FULL_INVENTORY_LEVEL;
                int requiredFullEquipment = (PlayFabUserInfoCtrl.currentLevel < MINIMUM_ITEM_LEVEL) ? Equipment.EQUIPMENT_MAX_COUNT_LOW_LEVEL : Equipment.EQUIPMENT_MAX_COUNT;
                if (totalEquipedSlots < requiredFullEquipment)
                {
                    return EquipedMistmatchElement.Equipment;
                }
                break;
            }
        }

        return null;
    }

    /// <summary>
    /// Ability gaps across all characters take priority. When neither check finds anyone, the
    /// result still says Equipment with an empty CharacterId, so callers must test the id.
    /// </summary>
    public static CharacterWithoutEquipedElements GetCharacterWithoutFullEquipment()
    {
        string characterIdWithoutFullAbilities = GetCharacterWithoutAllAbilitiesPicked();
        if (!string.IsNullOrEmpty(characterIdWithoutFullAbilities))
        {
            return new CharacterWithoutEquipedElements() { CharacterId = characterIdWithoutFullAbilities, MistmatchElement = EquipedMistmatchElement.Ability };
        }

        string characterWithoutFullEquipment = GetCharacterWithoutAllEquipmentPicked();
        return new CharacterWithoutEquipedElements() { CharacterId = characterWithoutFullEquipment, MistmatchElement = EquipedMistmatchElement.Equipment };
    }

    /// <summary>
    /// Only characters in rotation or available count; stored loadouts of other characters are
    /// ignored.
    /// </summary>
    private static string GetCharacterWithoutAllAbilitiesPicked()
    {
        foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
        {
            if (characterEquipment.Value.abilities.Length < Equipment.ABILITIES_MAX_COUNT)
            {
                var characterId = characterEquipment.Value.characterId;
                
                var hasCharacter = PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterId) 
                    || PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId);
                
                if (hasCharacter)
                {
                    return characterId;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Applies the same slot rule as GetCharacterFullEquipmentMistmatch to each stored loadout, in
    /// enumeration order.
    /// </summary>
    private static string GetCharacterWithoutAllEquipmentPicked()
    {
        foreach (var characterEquipment in PlayFabEquipmentCtrl.CharactersEquipments)
        {
            int totalEquipedSlots = characterEquipment.Value.reinforcement.Length + characterEquipment.Value.towers.Length + characterEquipment.Value.guns.Length;
            const int MINIMUM_ITEM_LEVEL = Equipment.CHECK_FULL_INVENTORY_LEVEL;
            int requiredFullEquipment = (PlayFabUserInfoCtrl.currentLevel < MINIMUM_ITEM_LEVEL) ? Equipment.EQUIPMENT_MAX_COUNT_LOW_LEVEL : Equipment.EQUIPMENT_MAX_COUNT;
            if (totalEquipedSlots < requiredFullEquipment)
            {
                var characterId = characterEquipment.Value.characterId;
                
                var hasCharacter = PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterId) 
                    || PlayFabCharacterCtrl.AvaileableCharacters.Contains(characterId);
                
                if (hasCharacter)
                {
                    return characterId;
                }
            }
        }

        return string.Empty;
    }
}

/// <summary>
/// Pairs a character id with the first kind of gap found for it.
/// </summary>
public class CharacterWithoutEquipedElements
{
    public string CharacterId;
    public EquipedMistmatchElement MistmatchElement;
}
