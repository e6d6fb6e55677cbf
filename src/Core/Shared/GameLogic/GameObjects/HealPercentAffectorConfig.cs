/*
 * Like HealAffectorConfig, but per its description the heal is a percentage of health. It holds a
 * ComplexFloatData percentage and time data, HealInBattle defaulting to true and DamageHealDelay
 * defaulting to 3. CreateAffector turns it into a HealPercentAffector.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "HealPercentAffector", menuName = "Configs/AffectorsConfigs/Other/HealPercentAffector")]
	[System.Serializable]
	[SerializeConfigInfo(" Affector, который хилит в процентах")]
	public class HealPercentAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// The inspector label says HealValue, but the serialized field name is PercentHealValue.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("HealValue", "Колличество процентов здоровья, которое необходимо хилить за раз")]
		public ComplexFloatData PercentHealValue;
        
		[SerializeFieldName("HealTimeData", "Время через которое будет отхил, для прокачки")]
		[SerializeField]
		public ComplexFloatData HealTimeData;

		[SerializeField]
		public bool HealInBattle = true;
		
		[SerializeField]
		public float DamageHealDelay = 3;
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new HealPercentAffector(this);
		}
	}
}
