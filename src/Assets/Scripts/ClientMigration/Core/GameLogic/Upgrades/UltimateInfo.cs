/*
 * Serializable pairing of a character id with its skill energy settings.
 */
using System;

namespace Assets.Scripts.ClientMigration.Core.GameLogic.Upgrades
{
    [Serializable]
    internal struct UltimateInfo
    {
        public string CharacterId;

        public global::Core.Shared.GameLogic.GameObjects.SkillEnergyConfig EnergyConfig;
    }
}
