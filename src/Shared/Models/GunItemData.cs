/*
 * Serializable gun stats: id, damage, clip size, reload time and perk list.
 */
using System;

namespace Shared.Models
{
	[Serializable]
	public class GunItemData
	{
		public string Id;

		public float Damage;

		public float ClipSize;

		public float ReloadTime;

		public string[] PerksList;
	}
}
