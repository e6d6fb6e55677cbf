/*
 * Reads a character from a network stream: the name, then equipment, then upgrades. The order must
 * match the writer, and each call replaces both sub-models with freshly read ones.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.Models
{
	[Serializable]
	public class InGameCharacterModel
	{
		[SerializeField]
		public string CharacterName;

		public InGameUserEquipmentModel PlayerEquipment { get; private set; }

		public InGameUserUpgradesModel PlayerUpgrades { get; private set; }

		public void Deserialize(ref NetworkReader reader)
		{
			CharacterName = reader.ReadString();
			PlayerEquipment = new InGameUserEquipmentModel();
			PlayerEquipment.Deserialize(ref reader);
			PlayerUpgrades = new InGameUserUpgradesModel();
			PlayerUpgrades.Deserialize(ref reader);
		}
	}
}
