/*
 * Editor-created asset, made from the Configs/UI create menu, that holds one gun projectile damage
 * module config and an array of per-character ultimate entries. Each entry pairs a character id
 * with a skill energy config.
 */
using System.Linq;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts.ClientMigration.Core.GameLogic.Upgrades
{
    [CreateAssetMenu(fileName = "UpgradesHandlerInfoContainer", menuName = "Configs/UI/UpgradesHandlerInfoContainer")]
    public class UpgradesHandlerInfoContainer : ScriptableObject
    {
        [SerializeField]
        private GunProjectileDamageModuleConfig damageModuleConfig;

        [SerializeField]
        private UltimateInfo[] ultimatesInfo = new UltimateInfo[] { };

        [CanBeNull]
        public SkillEnergyConfig GetEnergyConfig(string characterName)
        {
            // Matches by exact, case-sensitive string equality. If several entries share a
            // character id, the first one wins.
            return ultimatesInfo.FirstOrDefault(uInfo => uInfo.CharacterId == characterName).EnergyConfig;
        }

        public GunProjectileDamageModuleConfig DamageModuleConfig
        {
            get { return damageModuleConfig; }
        }
    }
}
