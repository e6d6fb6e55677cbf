/*
 * Holds per-weapon upgrade levels read from the network as a count followed by pairs of weapon id
 * and level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.Models
{
    public class InGameUserUpgradesModel
    {
        public Dictionary<string, int> Weapons { get; private set; } = new Dictionary<string, int>();

        public InGameUserUpgradesModel() { }

        public void Deserialize(ref NetworkReader reader)
        {
            int weaponsCount = reader.ReadInt32();
            for(int i = 0; i < weaponsCount; i++) {
                var weaponId = reader.ReadString();
                var weaponLeve = reader.ReadInt32();
                // For a repeated weapon id the first level read is kept, and later ones are
                // dropped.
                if(!Weapons.ContainsKey(weaponId)) {
                    Weapons.Add(weaponId, weaponLeve);
                }
            }
        }
    }
}
