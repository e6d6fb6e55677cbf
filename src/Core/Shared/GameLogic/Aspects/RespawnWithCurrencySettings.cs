/*
 * Serializable entry for a paid respawn: a private serialized name, a cooldown and a currency
 * cost.
 */
namespace Core.Shared.GameLogic.Aspects
{
    using JetBrains.Annotations;
	using UnityEngine;

	[System.Serializable]
	public struct RespawnWithCurrencySettings
	{
		[SerializeField][UsedImplicitly] string name;
		public float Cooldown;
		public int	  CurrencyCost;
	}
}
