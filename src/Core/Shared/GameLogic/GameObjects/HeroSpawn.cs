/*
 * Tracks one user's life as a hero and reports it as a metric, driven by unit-created events from
 * the respawn aspect. On the first creation or after a death, StartNewHero wipes the previous
 * record and subscribes to the new unit. It then fills in hero id, support items, skills,
 * consumables, starting weapon and upgrade levels; other creations only renew subscriptions. While
 * the unit lives, handlers count skill casts, first-aid uses, new weapons and coins gained.
 * ReportMetric flattens the collections into slash-separated strings, sends them and wipes the
 * record.
 */
using System.Collections.Generic;
using static Core.Client;
using Core.Metrica;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using SolleTia;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HeroSpawn
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;

        public string LobbyId;
        public string Hero;
        public Dictionary<string, int> Abilities;
        public List<string> UseWeapons;
        public int FirstAidKit;
        public Dictionary<string, int> Consumables;
        public bool HardRespawn;
        public string HeroStats;
        public string UsedWeaponsLevel;
        public int SpawnCount;
        public int Coins;
        
        public Dictionary<string, int> Support;
        public string SupportCount;
        public int Damage;
        public int IncomingDamage;
        
        /// <summary>
        /// True before the first unit and again after each death or report, which makes the next
        /// unit-created event start a fresh record.
        /// </summary>
        private bool isDeath = true;
        private int currentCoins;
        private readonly IGameObject userObject;

        /// <summary>
        /// Subscribes only to the respawn aspect; per-unit subscriptions wait for the first
        /// unit-created event.
        /// </summary>
        public HeroSpawn(IGameObject owner)
        {
            userObject = owner;
            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated += OnUnitRespawn;
            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnRespawnByMoney += OnRespawnByMoney;
        }

        protected void StartNewHero()
        {
            // Wipes the previous record first. RemoveData also sets isDeath back to true, so
            // OnUnitRespawn must clear the flag after this call.
            RemoveData();
            if (userObject == null)
            {
                return;
            }

            IGameObject unitObject = userObject.GetUserControlledUnit();
            Subscriptions();

            // Support gets one zero-count entry per reinforcement and tower id. Dictionary.Add
            // throws if two share an id, and the same holds for abilities and consumables below.
            if (unitObject?.GetActiveAspect<IEquipmentAspect>() != null)
            {
                var equipmentAspect = unitObject.GetActiveAspect<IEquipmentAspect>();
                var reinforcements = equipmentAspect.GetReinforcements();
                var towers = equipmentAspect.GetTowers();
                Support = new Dictionary<string, int>();
                foreach (var reinforcement in reinforcements)
                {
                    Support.Add(reinforcement.PlayFabId, 0);
                }
                
                foreach (var tower in towers)
                {
                    Support.Add(tower.PlayFabId, 0);
                }
            }
            
            LobbyId = UnityNetworkController.ConnectionControllerClient.LobbyId;
            Hero = userObject.GetUserControlledUnit().GameObjectConfig.PlayFabId;
            // Baseline for OnChangeCoins, so only money gained after this spawn is counted.
            currentCoins = Data.ModeData.GetUsersData(userObject.UserId).MoneyCount;
            // Reset only by ReleaseAspect, not by RemoveData, so it numbers spawns across reports:
            // the third hero set up reports 3.
            SpawnCount++;
            
            if (unitObject?.GetActiveAspect<IEquipmentAspect>() != null)
            {
                var equipmentAspect = unitObject.GetActiveAspect<IEquipmentAspect>();
                SkillConfig[] skills = equipmentAspect.GetCurrentSkill();
                SkillConfig[] consumables = equipmentAspect.GetConsumables();
                SkillConfig ultimate = equipmentAspect.GetUltimate();

                Abilities = new Dictionary<string, int>();
                foreach (var ability in skills)
                {
                    Abilities.Add(ability.PlayFabId, 0);
                }
                if (ultimate != null)
                {
                    Abilities.Add(ultimate.PlayFabId, 0);
                }

                Consumables = new Dictionary<string, int>();
                foreach (var consumable in consumables)
                {
                    Consumables.Add(consumable.PlayFabId, 0);
                }
                
                // Seeds the list with the active gun's prototype. The null-conditional chain adds
                // a null entry when the unit has no fire aspect or gun.
                UseWeapons = new List<string>()
                {
                    userObject.GetUserControlledUnit().GetActiveAspect<IFireControlAspect>()?.ActiveGun?.GunConfig
                        ?.Prototype
                };
                if (PlayFabUpgradeCharacteristicsCtrl.Instance != null &&
                    PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades.ContainsKey(Hero))
                {
                    CharacterUpgradeCharacteristics item =
                        PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[Hero];

                    // Each characteristic level is shown plus one, in the order Life, Speed,
                    // Damage, Rage, Ultimate: levels 0, 2, 1, 0, 3 give "1/3/2/1/4". All five keys
                    // are read with the indexer, which throws if one is missing.
                    HeroStats =
                        $"{item.characteristics["Life"].GetCurrentLevel() + 1}/{item.characteristics["Speed"].GetCurrentLevel() + 1}/{item.characteristics["Damage"].GetCurrentLevel() + 1}/{item.characteristics["Rage"].GetCurrentLevel() + 1}/{item.characteristics["Ultimate"].GetCurrentLevel() + 1}";
                }
            }
        }

        /// <summary>
        /// Attaches to the current unit's destroy, death, gun-change and skill-state events, to the
        /// user's money event, and to the user object's own skill-state event.
        /// </summary>
        protected void Subscriptions()
        {
            IGameObject unit = userObject.GetUserControlledUnit();
            if (unit != null)
            {
                unit.OnDestroy += OnDestroy;
                unit.GetActiveAspect<IDeathAspect>().OnDeath += OnDeath;
            }
            
            Data.ModeData.GetUsersData(userObject.UserId).OnMoneysCountChanged += OnChangeCoins;
            if (unit != null)
            {
                if (unit.GetActiveAspect<IFireControlAspect>() != null)
                {
                    unit.GetActiveAspect<IFireControlAspect>().OnChangeActiveGun += OnChangeGun;
                }
                if (unit.GetActiveAspect<ICastSkillsAspect>() != null)
                {
                    unit.GetActiveAspect<ICastSkillsAspect>().OnSkillStateChange += OnSkillStateChange;
                }
                // Skills cast by the user object itself also count, but this subscription is made
                // only when a unit exists.
                if (userObject.GetActiveAspect<ICastSkillsAspect>() != null)
                {
                    userObject.GetActiveAspect<ICastSkillsAspect>().OnSkillStateChange += OnSkillStateChange;
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the destroyed object's event first, then releases the rest of its
        /// handlers.
        /// </summary>
        protected void OnDestroy(IGameObject objDestroy)
        {
            objDestroy.OnDestroy -= OnDestroy;
            Release(objDestroy);
        }
        
        protected void OnUnitRespawn()
        {
            // The first creation, or the first after a death, starts a new record; any other
            // unit-created event only renews the subscriptions.
            if (isDeath)
            {
                StartNewHero();
                isDeath = false;
            }
            else
            {
                Subscriptions();
            }
        }

        protected void OnDeath(IGameObject owner, IGameObject killer)
        {
            // Marks the next unit-created event as a new hero and detaches from the dead unit; the
            // destroy subscription stays until the unit is destroyed.
            isDeath = true;
            Release(owner);
        }

        public void OnRespawnByMoney(string characterId)
        {
            // Stays set until the next ReportMetric, which sends it and then clears it; RemoveData
            // leaves it alone.
            HardRespawn = true;
        }

        protected void OnChangeCoins(short userId, int coins)
        {
            // Counts only increases for the current user. With currentCoins 100, an event of 130
            // adds 30 and a later 90 adds nothing. The baseline still moves to 90, and it also
            // moves on events about other users.
            if (userId.Equals(Data.Users.GetCurrent().InGameUserModel.UniqueId) && coins > currentCoins)
            {
                Coins += coins - currentCoins;
            }

            currentCoins = coins;
        }

        protected void OnSkillStateChange(ISkill skill, SkillState state)
        {
            // Only the change into Casting counts as a use, so other state changes of the same
            // cast are ignored.
            if (state != SkillState.Casting)
            {
                return;
            }
            
            if (Consumables.ContainsKey(skill.Config.playFabId))
            {
                Consumables[skill.Config.playFabId]++;
            }
            if (Abilities.ContainsKey(skill.Config.playFabId))
            {
                Abilities[skill.Config.playFabId]++;
            }

            // The skill id HealSkill also bumps FirstAidKit, on top of any consumable or ability
            // count above.
            if (skill.Config.playFabId.Equals("HealSkill"))
            {
                FirstAidKit++;
            }
        }

        protected void OnChangeGun(Core.GameLogic.Guns.IGun gun)
        {
            if (UseWeapons == null)
            {
                UseWeapons = new List<string>();
            }

            if (!UseWeapons.Contains(gun.GunConfig.Prototype))
            {
                UseWeapons.Add(gun.GunConfig.Prototype);
            }
        }

        public void ReportMetric(int damage, int incomingDamage, string supportCount)
        {
            Damage = damage;
            IncomingDamage = incomingDamage;
            SupportCount = supportCount;

            string ability = string.Empty;
            // Keys and Values of one unmodified dictionary enumerate in matching order, so names
            // and use counts line up by position: {A: 2, B: 0} gives "A/B" and "2/0". The same
            // pairing holds for consumables below.
            foreach (var abil in Abilities.Keys)
            {
                if (string.IsNullOrEmpty(ability))
                {
                    ability += abil;
                    continue;
                }

                ability = $"{ability}/{abil}";
            }
            
            string abilityUsesArray = string.Empty;
            foreach (var abilUses in Abilities.Values)
            {
                if (string.IsNullOrEmpty(abilityUsesArray))
                {
                    abilityUsesArray += abilUses;
                    continue;
                }

                abilityUsesArray = $"{abilityUsesArray}/{abilUses}";
            }

            UsedWeaponsLevel = string.Empty;
            string weapons = string.Empty;
            if (UseWeapons != null)
            {
                foreach (var weapon in UseWeapons)
                {
                    if (string.IsNullOrEmpty(weapons))
                    {
                        weapons += weapon;
                        // Levels are built alongside weapon names, each level plus two, so weapons
                        // and UsedWeaponsLevel line up by position.
                        UsedWeaponsLevel += PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(weapon).GetCurrentLevel() + 2;
                        continue;
                    }

                    weapons = $"{weapons}/{weapon}";
                    UsedWeaponsLevel = $"{UsedWeaponsLevel}/{PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(weapon).GetCurrentLevel() + 2}";
                }
            }

            string consumablesArray = string.Empty;
            foreach (var consumable in Consumables.Keys)
            {
                if (string.IsNullOrEmpty(consumablesArray))
                {
                    consumablesArray += consumable;
                    continue;
                }

                consumablesArray = $"{consumablesArray}/{consumable}";
            }
            
            string consumableUsesArray = string.Empty;
            foreach (var consumableUses in Consumables.Values)
            {
                if (string.IsNullOrEmpty(consumableUsesArray))
                {
                    consumableUsesArray += consumableUses;
                    continue;
                }

                consumableUsesArray = $"{consumableUsesArray}/{consumableUses}";
            }

            string support = string.Empty;
            foreach (var sup in Support.Keys)
            {
                if (string.IsNullOrEmpty(support))
                {
                    support += sup;
                    continue;
                }

                support = $"{support}/{sup}";
            }
            
            Core.Metrica.Metrica.ReportEventHeroSpawn(Hero, ability, abilityUsesArray, weapons, FirstAidKit, consumablesArray, consumableUsesArray,
                LobbyId, Damage, IncomingDamage, HardRespawn, support, SupportCount, HeroStats, UsedWeaponsLevel, Coins, SpawnCount);
            // Clears the paid-respawn flag and the per-life record after sending. RemoveData also
            // sets isDeath, so the next unit-created event starts a new hero.
            HardRespawn = false;
            RemoveData();
        }

        /// <summary>
        /// Clears collections in place rather than replacing them; SpawnCount and HardRespawn are
        /// left untouched.
        /// </summary>
        protected void RemoveData()
        {
            Damage = 0;
            IncomingDamage = 0;
            isDeath = true;
            Support?.Clear();
            SupportCount = string.Empty;
            Coins = 0;
            HeroStats = string.Empty;
            LobbyId = string.Empty;
            Hero = string.Empty;
            Abilities?.Clear();
            UseWeapons?.Clear();
            FirstAidKit = 0;
            Consumables?.Clear();
        }

        /// <summary>
        /// Detaches money, gun, skill and death handlers for a dying or destroyed unit or from
        /// ReleaseAspect; the respawn-aspect subscriptions stay in place.
        /// </summary>
        public void Release(IGameObject owner)
        {
            Data.ModeData.GetUsersData(userObject.UserId).OnMoneysCountChanged -= OnChangeCoins;

            if (owner != null)
            {
                // Fire and cast aspects are optional; the death aspect is assumed present.
                var fireControlAspect = owner.GetActiveAspect<IFireControlAspect>();
                if (fireControlAspect != null)
                {
                    fireControlAspect.OnChangeActiveGun -= OnChangeGun;
                }
                var castSkillsAspect = owner.GetActiveAspect<ICastSkillsAspect>();
                if (castSkillsAspect != null)
                {
                    castSkillsAspect.OnSkillStateChange -= OnSkillStateChange;
                }
                owner.GetActiveAspect<IDeathAspect>().OnDeath -= OnDeath;
            }

            // The user object's own skill subscription is removed even when owner is null.
            var userCastSkillsAspect = userObject.GetActiveAspect<ICastSkillsAspect>();
            if (userCastSkillsAspect != null)
            {
                userCastSkillsAspect.OnSkillStateChange -= OnSkillStateChange;
            }
        }

        /// <summary>
        /// Full teardown: releases the current unit if any, drops the respawn-aspect subscriptions
        /// made in the constructor and resets the spawn counter.
        /// </summary>
        public void ReleaseAspect()
        {
            if (userObject.GetUserControlledUnit() != null)
            {
                Release(userObject.GetUserControlledUnit());
            }

            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated -= OnUnitRespawn;
            userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnRespawnByMoney -= OnRespawnByMoney;
            SpawnCount = 0;
        }
    }
}
