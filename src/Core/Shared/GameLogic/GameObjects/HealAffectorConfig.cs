/*
 * Configures healing for a HealAffector with a ComplexFloatData amount and time data, a tick
 * interval, an in-battle flag and a delay named after damage. CreateAffector builds the affector
 * from this config alone.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	using ComplexValue;
	[CreateAssetMenu(fileName = "HealAffectorConfig", menuName = "Configs/AffectorsConfigs/HealAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор Отхиливающий обьект.")]
	public class HealAffectorConfig : AffectorConfig
	{
		[SerializeFieldName("HealValue", "Сколько нужно отхилить")]
		[SerializeField]
		public ComplexFloatData HealValue;
        
		public ComplexFloatData HealTimeData;

		[SerializeField]
		[SerializeFieldName("Time Tick", "Время, раз в которое будет отхиливать")]
		public float TimeTick = 1.0f;
		
		[SerializeField]
		public bool HealInBattle = true;

		/// <summary>
		/// Defaults to 3, and HealInBattle defaults to true. Neither has a label attribute.
		/// </summary>
		[SerializeField]
		public float DamageHealDelay = 3;

		protected override IAffector CreateAffector(IGameObject target)
		{
			return new HealAffector(this);
		}
	}
}
