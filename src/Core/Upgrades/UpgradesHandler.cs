/*
 * Computes a characteristic's value at a given upgrade level from configs in the shared configs
 * container. Each path loads an UpgradesConfig and takes the first UpgradeElement listing the
 * relevant base config. It selects an UpgradeField by index, reads the matching ComplexFloatData
 * base value by reflection, then folds the FloatModificators of the level entry listing the
 * requested level over that base. Level -1 returns the unmodified base, and every computed value
 * is multiplied by outModificator. Failed lookups return 0 instead of throwing, and string ids map
 * to CharacteristicType through two switches that must mirror each other.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures.Upgrades;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UI.UGUI;

namespace Core.Upgrades
{
    public static class UpgradesHandler
    {
        /// <summary>
        /// This is the string entry point. An id missing from GetCharacteristicType's table, such
        /// as a lower-case "life", maps to NotSetted and yields 0.
        /// </summary>
        public static float GetFloatUpgradeValue(int level, string characterName, string characteristicId, int outModificator = 1, int fieldIndex = 0)
        {
            CharacteristicType t = GetCharacteristicType(characteristicId);
            if (t == CharacteristicType.NotSetted)
            {
                Debug.LogError($"Cant find characteristicType for characteristicId = {characteristicId}");
                return 0;
            }

            return GetFloatUpgradeValue(level, characterName, t, outModificator, fieldIndex);
        }

        public static float GetFloatUpgradeValue(int level, string characterName, CharacteristicType type,
            int outModificator = 1, int fieldIndex = 0)
        {
            // Ultimate and Damage bypass the character's aspects, because their base configs come
            // from the UI info container rather than from the character config.
            if (type == CharacteristicType.Ultimate)
            {
                return GetUltimateUpgradeValue(characterName, level, fieldIndex, outModificator);
            }

            if (type == CharacteristicType.Damage)
            {
                return GetDamageUpgradeValue(characterName, level, fieldIndex, outModificator);
            }

            // All other characteristics are read from the character config's aspect that
            // implements the interface chosen by GetType, e.g. Health maps to IHealthAspect.
            GameObjectConfig config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterName);
            if (config == null)
            {
                Debug.LogError($"Cant find config for character {characterName}");
                return 0;
            }

            Type interfaceType = GetType(type);
            if (interfaceType == null)
            {
                Debug.LogErrorUI("Не указан тип конфига, из которого взять значения характеристик!");
                return 0;
            }

            // The characteristic id also serves as the key of the UpgradesConfig to load, so
            // Health loads the config named "Life".
            string upgradeId = GetCharacteristicId(type);
            if (string.IsNullOrEmpty(upgradeId))
            {
                Debug.LogErrorUI("Указан неправильный тип характеристики!");
                return 0;
            }

            foreach (var container in config.GetAspects())
            {
                // Exact type equality picks the first aspect for that interface. If a config
                // declares several such aspects, only the first is used.
                if (container.AspectConfig.ObjectInterfaceType == interfaceType)
                {
                    return GetFloatUpgradeValue(upgradeId, level, fieldIndex, outModificator, container.AspectConfig);
                }
            }

            // Reached when the character has no aspect implementing the mapped interface, e.g. a
            // tower characteristic on a character without a sellable aspect.
            Debug.LogError("Cant find suitable interface");
            return 0;
        }

        /// <summary>
        /// Variant that takes the aspect interface directly and uses playfabId as the
        /// UpgradesConfig key, instead of deriving a key from a characteristic.
        /// </summary>
        public static float GetFloatUpgradeValue(int level, string characterName, string playfabId, Type type,
            int outModificator = 1, int fieldIndex = 0)
        {
            GameObjectConfig config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(characterName);
            if (config == null)
            {
                Debug.LogError($"Cant find config for character {characterName}");
                return 0;
            }

            // No interface mapping is needed here, because the caller supplies the aspect type,
            // e.g. typeof(IHealthAspect).
            foreach (var container in config.GetAspects())
            {
                if (container.AspectConfig.ObjectInterfaceType == type)
                {
                    return GetFloatUpgradeValue(playfabId, level, fieldIndex, outModificator, container.AspectConfig);
                }
            }

            Debug.LogError("Cant find suitable interface");
            return 0;
        }

        /// <summary>
        /// Core calculation shared by the overloads above. playFabId serves only as the
        /// UpgradesConfig key, and objectConfig must appear in some element's Upgrades list, which
        /// is checked with Contains.
        /// </summary>
        public static float GetFloatUpgradeValue(string playFabId, int level, int fieldIndex, int outModificator,
            AspectConfig objectConfig)
        {
            // Every config here is fetched from the shared container by string key. A null result
            // is logged and turned into 0.
            UpgradesConfig upgradesConfig = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>(playFabId);
            if (upgradesConfig == null)
            {
                Debug.LogError("Not find upgrade");
                return 0;
            }

            // Only the first element that contains the config is considered. If no element
            // contains it, the method returns 0 without logging.
            foreach (UpgradeElement upgradeElement in upgradesConfig.Upgrades)
            {
                if (upgradeElement.Upgrades.Contains(objectConfig))
                {
                    // fieldIndex selects which upgradable field of the element to compute. An
                    // index at or past Count logs and returns 0.
                    if (upgradeElement.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField upgradeField = upgradeElement.UpgradesFields[fieldIndex];
                    int fieldId = upgradeField.Id;
                    // GetFields without arguments returns only public fields, so a
                    // ComplexFloatData held in a private field or a property is never found. The
                    // first ComplexFloatData field whose Id equals the upgrade field's Id supplies
                    // the base value.
                    var valuesType = objectConfig.GetType();
                    var fields = valuesType.GetFields();
                    foreach (var field in fields)
                    {
                        if (typeof(ComplexFloatData).Equals(field.FieldType))
                        {
                            ComplexFloatData data = (ComplexFloatData) field.GetValue(objectConfig);
                            if (data.Id.Equals(fieldId))
                            {
                                float baseValue = data.BaseValue;
                                // Level -1 skips all modificators. For example, a base of 2.5 with
                                // outModificator 100 returns 250.
                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                foreach (UpgradeLevels upgradeLevels in upgradeField.UpgradeLevels)
                                {
                                    // The first UpgradeLevels entry that lists the level wins, so
                                    // overlapping level sets resolve to the earlier entry.
                                    if (upgradeLevels.Levels.Contains(level))
                                    {
                                        float mfValue = baseValue;
                                        foreach (FloatModificator floatModificator in upgradeLevels.FloatModificators)
                                        {
                                            // Modificators apply in list order, each receiving the
                                            // running value and the original base, so later ones
                                            // see earlier results. An entry with no modificators
                                            // returns the base times outModificator.
                                            mfValue = floatModificator.ApplyTo(mfValue, baseValue);
                                        }

                                        return mfValue * outModificator;
                                    }
                                }

                                // A level listed by no entry logs and returns 0 rather than the
                                // base value.
                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Weapon variant: the gun config is keyed by playFabId, and its upgrades by the same id
        /// plus "_upgrade". An id "gun_a" therefore loads "gun_a_upgrade".
        /// </summary>
        public static float GetWeaponDamageUpgradeValue(string playFabId, int level, int outModificator)
        {
            var upgradesConfig =
                SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>($"{playFabId}_upgrade");
            var weaponConfig =
                SharedSingletons.ConfigsContainer.GetConfig<Core.GameLogic.Guns.GunConfig>(playFabId);

            // Both configs are fetched before either null check, and each missing one logs its own
            // error.
            if (upgradesConfig == null)
            {
                Debug.LogError("Not find upgradeConfig");
                return 0;
            }

            if (weaponConfig == null)
            {
                Debug.LogError("Not find gunConfig");
                return 0;
            }

            foreach (UpgradeElement upgradeElement in upgradesConfig.Upgrades)
            {
                // The element must list the gun's own damage module config. The first upgrade
                // field's levels are used, and the base is the gun's Damage rather than a
                // reflected ComplexFloatData.
                if (upgradeElement.Upgrades.Contains(weaponConfig.DamageModuleConfig))
                {
                    UpgradeField upgradeField = upgradeElement.UpgradesFields[0];
                    float baseValue = weaponConfig.Damage;
                    if (level == -1)
                    {
                        return baseValue * outModificator;
                    }

                    foreach (UpgradeLevels upgradeLevels in upgradeField.UpgradeLevels)
                    {
                        if (upgradeLevels.Levels.Contains(level))
                        {
                            float mfValue = baseValue;
                            foreach (FloatModificator floatModificator in upgradeLevels.FloatModificators)
                            {
                                mfValue = floatModificator.ApplyTo(mfValue, baseValue);
                            }

                            return mfValue * outModificator;
                        }
                    }

                    // A level listed by no entry logs and returns 0, while a missing element
                    // returns 0 without logging.
                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Damage uses one damage module config taken from the UI info container, together with the
        /// UpgradesConfig keyed "Damage". The result is therefore the same for any characterName.
        /// </summary>
        private static float GetDamageUpgradeValue(string characterName, int level, int fieldIndex, int outModificator)
        {
            Core.GameLogic.Guns.GunProjectileDamageModuleConfig damageModuleConfig =
                UIInfoContainer.UpgradesHandlerInfo.DamageModuleConfig;

            if (damageModuleConfig == null)
            {
                Debug.LogError($" Dont find damage module config");
                return 0;
            }

            // This key equals GetCharacteristicId(Damage), so the string and enum entry points
            // load the same UpgradesConfig.
            UpgradesConfig upgradesConfig = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>("Damage");
            if (upgradesConfig == null)
            {
                Debug.LogError("Not find damage upgrade config");
                return 0;
            }

            foreach (UpgradeElement upgradeElement in upgradesConfig.Upgrades)
            {
                // From here the steps match the core overload: element by containment, field by
                // index, base value by reflected Id, then level modificators.
                if (upgradeElement.Upgrades.Contains(damageModuleConfig))
                {
                    if (upgradeElement.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField upgradeField = upgradeElement.UpgradesFields[fieldIndex];
                    int fieldId = upgradeField.Id;
                    var valuesType = damageModuleConfig.GetType();
                    var fields = valuesType.GetFields();
                    foreach (var field in fields)
                    {
                        if (typeof(ComplexFloatData).Equals(field.FieldType))
                        {
                            ComplexFloatData data =
                                (ComplexFloatData) field.GetValue(damageModuleConfig);
                            if (data.Id.Equals(fieldId))
                            {
                                float baseValue = data.BaseValue;
                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                foreach (UpgradeLevels upgradeLevels in upgradeField.UpgradeLevels)
                                {
                                    if (upgradeLevels.Levels.Contains(level))
                                    {
                                        float mfValue = baseValue;
                                        foreach (FloatModificator floatModificator in upgradeLevels.FloatModificators)
                                        {
                                            mfValue = floatModificator.ApplyTo(mfValue, baseValue);
                                        }

                                        // Worked example: with base 10 and two modificators, the
                                        // first call is ApplyTo(10, 10), and the second is
                                        // ApplyTo(first result, 10). The second result times
                                        // outModificator is returned.
                                        return mfValue * outModificator;
                                    }
                                }

                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Ultimate uses the energy config registered for the character in the UI info container,
        /// together with the UpgradesConfig keyed "Ultimate". A null energy config logs and returns
        /// 0.
        /// </summary>
        private static float GetUltimateUpgradeValue(string characterName, int level, int fieldIndex,
            int outModificator)
        {
            SkillEnergyConfig ultimateConfig = UIInfoContainer.UpgradesHandlerInfo.GetEnergyConfig(characterName);
            if (ultimateConfig == null)
            {
                Debug.LogError($" Dont find ultimate config for character id: {characterName}");
                return 0;
            }

            // This key likewise equals GetCharacteristicId(Ultimate).
            UpgradesConfig upgradesConfig = SharedSingletons.ConfigsContainer.GetConfig<UpgradesConfig>("Ultimate");
            if (upgradesConfig == null)
            {
                Debug.LogError("Not find ultimate upgrade");
                return 0;
            }

            foreach (UpgradeElement upgradeElement in upgradesConfig.Upgrades)
            {
                // Same element, field, reflection and level steps as the core overload, applied to
                // the character's energy config.
                if (upgradeElement.Upgrades.Contains(ultimateConfig))
                {
                    if (upgradeElement.UpgradesFields.Count <= fieldIndex)
                    {
                        Debug.LogError("Not find field index!");
                        return 0;
                    }

                    UpgradeField upgradeField = upgradeElement.UpgradesFields[fieldIndex];
                    int fieldId = upgradeField.Id;
                    var valuesType = ultimateConfig.GetType();
                    var fields = valuesType.GetFields();
                    foreach (var field in fields)
                    {
                        if (typeof(ComplexFloatData).Equals(field.FieldType))
                        {
                            ComplexFloatData data = (ComplexFloatData) field.GetValue(ultimateConfig);
                            if (data.Id.Equals(fieldId))
                            {
                                float baseValue = data.BaseValue;
                                if (level == -1)
                                {
                                    return baseValue * outModificator;
                                }

                                foreach (UpgradeLevels upgradeLevels in upgradeField.UpgradeLevels)
                                {
                                    if (upgradeLevels.Levels.Contains(level))
                                    {
                                        float mfValue = baseValue;
                                        foreach (FloatModificator floatModificator in upgradeLevels.FloatModificators)
                                        {
                                            mfValue = floatModificator.ApplyTo(mfValue, baseValue);
                                        }

                                        return mfValue * outModificator;
                                    }
                                }

                                Debug.LogError($"Can't find modificator for level {level}");
                                return 0;
                            }
                        }
                    }

                    Debug.LogError("Cant find necessary field");
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps a characteristic to the aspect interface whose config holds its values. Every
        /// reinforcement and tower kind shares ISellableAspect and is told apart only by its
        /// upgrade id. Damage, Ultimate and NotSetted hit the default and return null, but the
        /// caller routes Damage and Ultimate elsewhere before reaching this.
        /// </summary>
        private static Type GetType(CharacteristicType type)
        {
            switch (type)
            {
                case CharacteristicType.Health:
                    return typeof(IHealthAspect);
                case CharacteristicType.Speed:
                    return typeof(IMovableAspect);
                case CharacteristicType.Rage:
                    return typeof(IRageAspect);
                case CharacteristicType.ReinforcementSupport:
                case CharacteristicType.ReinforcementAttackAutomatic:
                case CharacteristicType.ReinforcementAttackMortar:
                case CharacteristicType.ReinforcementAttackSaboteur:
                case CharacteristicType.ReinforcementAttackSpecialForces:
                case CharacteristicType.ReinforcementSupportHeal:
                case CharacteristicType.TowerGround:
                case CharacteristicType.TowerAir:
                case CharacteristicType.TowerTesla:
                case CharacteristicType.TowerRocket:
                case CharacteristicType.TowerFlamethrower:
                    return typeof(ISellableAspect);


                default:
                    return null;
            }
        }

        /// <summary>
        /// Must stay the inverse of GetCharacteristicType. Each id here is both the external
        /// characteristic id and, in the generic path, the UpgradesConfig key. Unmapped types
        /// return an empty string, which the caller rejects.
        /// </summary>
        public static string GetCharacteristicId(CharacteristicType type)
        {
            switch (type)
            {
                case CharacteristicType.Health:
                    return "Life";
                case CharacteristicType.Speed:
                    return "Speed";
                case CharacteristicType.Rage:
                    return "Rage";
                case CharacteristicType.Damage:
                    return "Damage";
                case CharacteristicType.Ultimate:
                    return "Ultimate";
                case CharacteristicType.ReinforcementSupport:
                    return "reinforce-support_upgrade";
                case CharacteristicType.ReinforcementAttackAutomatic:
                    return "reinforce-attack_upgrade";
                case CharacteristicType.ReinforcementAttackMortar:
                    return "reinforce-attack-mortar_upgrade";
                case CharacteristicType.ReinforcementAttackSaboteur:
                    return "reinforce-attack-emp_upgrade";
                case CharacteristicType.ReinforcementAttackSpecialForces:
                    return "reinforce-attack-arm_upgrade";
                case CharacteristicType.ReinforcementSupportHeal:
                    return "reinforce-support-heal_upgrade";
                case CharacteristicType.TowerAir:
                    return "Type_Air_upgrade";
                case CharacteristicType.TowerFlamethrower:
                    return "Type_Flamethrower_upgrade";
                case CharacteristicType.TowerGround:
                    return "Type_Ground_upgrade";
                case CharacteristicType.TowerRocket:
                    return "Type_Rocket_upgrade";
                case CharacteristicType.TowerTesla:
                    return "Type_Tesla_upgrade";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Case-sensitive inverse of GetCharacteristicId. Adding a CharacteristicType means adding
        /// it to both switches, and also to GetType if it should use the generic aspect path.
        /// </summary>
        public static CharacteristicType GetCharacteristicType(string characteristicId)
        {
            switch (characteristicId)
            {
                case "Life":
                    return CharacteristicType.Health;
                case "Speed":
                    return CharacteristicType.Speed;
                case "Damage":
                    return CharacteristicType.Damage;
                case "Rage":
                    return CharacteristicType.Rage;
                case "Ultimate":
                    return CharacteristicType.Ultimate;
                case "reinforce-support_upgrade":
                    return CharacteristicType.ReinforcementSupport;
                case "reinforce-attack_upgrade":
                    return CharacteristicType.ReinforcementAttackAutomatic;
                case "reinforce-attack-mortar_upgrade":
                    return CharacteristicType.ReinforcementAttackMortar;
                case "reinforce-attack-emp_upgrade":
                    return CharacteristicType.ReinforcementAttackSaboteur;
                case "reinforce-attack-arm_upgrade":
                    return CharacteristicType.ReinforcementAttackSpecialForces;
                case "reinforce-support-heal_upgrade":
                    return CharacteristicType.ReinforcementSupportHeal;
                case "Type_Air_upgrade":
                    return CharacteristicType.TowerAir;
                case "Type_Flamethrower_upgrade":
                    return CharacteristicType.TowerFlamethrower;
                case "Type_Ground_upgrade":
                    return CharacteristicType.TowerGround;
                case "Type_Rocket_upgrade":
                    return CharacteristicType.TowerRocket;
                case "Type_Tesla_upgrade":
                    return CharacteristicType.TowerTesla;

                default:
                    return CharacteristicType.NotSetted;
            }
        }
    }
}
