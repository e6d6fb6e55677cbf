/*
 * Serializable kinds of in-game bonus: heal, damage, shield and boss morpher.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
	using System;
    [System.Serializable]
	public enum InGameBonusType
	{
		Heal,
		Damage,
		Shield,
		BossMorpher,
	}
}
