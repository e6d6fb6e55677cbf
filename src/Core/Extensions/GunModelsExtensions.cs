/*
 * Builds a new InGameGunModel from an existing one's id, prototype and perks list.
 */
using Shared.Models;
using UnityEngine;

namespace Core.Extensions
{
	public static class GunModelsExtensions
	{
		public static InGameGunModel ToInGameGunModel(this InGameGunModel gunItem)
		{
			return new InGameGunModel(gunItem.GunId, gunItem.Prototype, gunItem.PerksList);
		}
	}
}
