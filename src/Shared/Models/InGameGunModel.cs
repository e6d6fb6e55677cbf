/*
 * Holds one gun a player brings into a match: instance id, prototype id, durability and perks. It
 * can be built from inventory data, catalog item data, a network reader or a string dictionary.
 * Perks are kept in two places. The Perks name array is filled by the network reader and
 * UpdateInGameUserGun. The ActivePerks models are filled by the other constructors and by the
 * dictionary Deserialize. PerksList, HasActivePerk, Equals and Serialize read only ActivePerks.
 * Serialize and the static Deserialize share a flat key scheme in which perks are stored under
 * numbered keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.Models
{
    public class InGameGunModel
    {
        public float DamageModificator { get; private set; } = 1f;
        public InGameGunModel(string gunId, string prototype, string[] perks)
        {
            UpdateInGameUserGun(gunId, prototype, perks);
        }

        public InGameGunModel(ref NetworkReader reader)
        {
            Deserialize(ref reader);
        }
		
		/// <summary>
		/// Sets every field to an empty or zero value. The inventory and catalog constructors run
		/// this first.
		/// </summary>
		public InGameGunModel() {
			GunId = string.Empty;
			Prototype = string.Empty;
			Perks = new string[0];
			Durability = 0;
			PerksCount = 0;
			ActivePerks = new PerkModel[0];
		}
       
		public InGameGunModel(SolleTia.BackEnd.Inventory.PlayFabInventoryGuns.GunData gunData) : this()  {
			var gun = GunManager.GetGun(gunData.Id);
			GunId = gunData.InstanceId;
			Prototype = gunData.Id;			
			Durability = gunData.Durability;
			PerksCount = gunData.PerksCount;
			// Array.Clone gives a separate array, so resizing the inventory's array or replacing
			// its elements does not change this one.
			ActivePerks = gunData.ActivePerks.Clone() as PerkModel[];
		}
       
        public InGameGunModel(GunItemData data) : this() {
			// Catalog-based guns get a new random id, the largest possible durability and perks
			// that never expire.
			GunId = Guid.NewGuid().ToString();
			Prototype = data.Id;
			Durability = int.MaxValue;
			PerksCount = data.PerksList.Length;
            ActivePerks = new PerkModel[data.PerksList.Length];
            for (var i = 0; i < data.PerksList.Length; i++)
            {
                ActivePerks[i].Name = data.PerksList[i];
                ActivePerks[i].expirationDate = System.DateTime.MaxValue;
            }
        }

        public string GunId { get; private set; }
        public string Prototype { get; private set; }
        public string[] Perks { get; private set; }

        public void UpdateInGameUserGun(string gunId, string prototype, string[] perks)
        {
            GunId = gunId;
            Prototype = prototype;
            Perks = perks;
        }

        public int Durability { get; private set; }
        public int PerksCount { get; private set; }
        public PerkModel[] ActivePerks { get; private set; }

        /// <summary>
        /// Reads the id, the prototype and a length-prefixed list of perk names. Durability,
        /// PerksCount and ActivePerks keep whatever values they already had.
        /// </summary>
        public void Deserialize(ref NetworkReader reader)
        {
            GunId = reader.ReadString();
            Prototype = reader.ReadString();
            int count = reader.ReadInt32();
            Perks = new string[count];
            for (int j = 0; j < Perks.Length; j++)
            {
                Perks[j] = reader.ReadString();
            }
        }

        public string[] PerksList {
            get {
                if (ActivePerks == null) return new string[0];			
				string[] result = new string[ActivePerks.Length];
                for (int i = 0; i < ActivePerks.Length; i++) {
                    result[i] = ActivePerks[i].Name;
                }
                return result;
            }
        }
        /// <summary>
        /// Looks up the prototype through GunManager by the Prototype id on every access.
        /// </summary>
        public Shared.Core.PlayerGuns.GunPrototype prototype
        {
            get { return GunManager.GetGun(Prototype); }
        }

        public bool HasActivePerk(string id)
        {
            if (ActivePerks == null) return false;
            foreach (var perk in ActivePerks)
            {
                if (perk.Name == id) return true;
            }
            return false;
        }

        /// <summary>
        /// Two guns are equal when they share the same non-empty GunId and, if both ActivePerks
        /// arrays exist, the same perk names in the same order. If either array is null, the perk
        /// check is skipped.
        /// </summary>
        public bool Equals(InGameGunModel sg)
        {
            if (string.IsNullOrEmpty(sg.GunId) || GunId != sg.GunId) return false;
            if (ActivePerks != null && sg.ActivePerks != null)
            {
                if (ActivePerks.Length != sg.ActivePerks.Length) return false;
                for (int i = 0; i < ActivePerks.Length; i++)
                {
                    if (ActivePerks[i].Name != sg.ActivePerks[i].Name) return false;
                }
            }
            return true;
        }

        public static bool Equals(InGameGunModel[] a, InGameGunModel[] b)
        {
            // Two null arrays count as unequal, as does any difference in length.
            if (a == null || b == null) return false;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].Equals(b[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// For example, a gun with two perks produces the keys id, prototype, PerksCount, pCount =
        /// 2, perks0 and perks1. Durability and expiration dates are not written.
        /// </summary>
        public Dictionary<string, string> Serialize()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result["id"] = GunId;
            result["prototype"] = Prototype;
            result["PerksCount"] = PerksCount.ToString();
            if (ActivePerks != null)
            {
                result["pCount"] = ActivePerks.Length.ToString();
                for (int i = 0; i < ActivePerks.Length; i++)
                {
                    result["perks" + i] = ActivePerks[i].Name;
                }
            }
            else
            {
                result["pCount"] = "0";
            }

            return result;
        }

        public static InGameGunModel Deserialize(Dictionary<string, string> data)
        {
            // In any menu state an empty model is returned and the data is not read.
            if (GameState.AnyMenuState())
            {
                return new InGameGunModel();
            }
            try
            {
                InGameGunModel result = new InGameGunModel();
                result.GunId = data["id"];
                result.Prototype = data["prototype"];
                result.PerksCount = int.Parse(data["PerksCount"]);
                // pCount sets how many numbered perk keys are read. A missing key or a non-numeric
                // count throws, and the catch below then returns an empty model.
                int arrayLength = int.Parse(data["pCount"]);
                result.ActivePerks = new PerkModel[arrayLength];
                for (int i = 0; i < arrayLength; i++)
                {
                    result.ActivePerks[i].Name = data["perks" + i];
                }
                return result;
            }
            catch (Exception e)
            {
                global::Core.Debug.LogError("can't load gun! " + e);
            }
            return new InGameGunModel();
        }

        public override string ToString()
        {
            return string.Format("[InGameGunModel: GunId={0}, Prototype={1}, Durability={2}, PerksCount={3}, PerksList={4}, prototype={5}]", GunId, Prototype, Durability, PerksCount, PerksList, prototype);
        }
    }
}
