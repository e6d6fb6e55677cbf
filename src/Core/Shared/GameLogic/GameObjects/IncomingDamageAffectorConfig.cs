/*
 * Holds an incoming-damage change for an IncomingDamageAffector as a plain float, a
 * NumberModificaionType and a ComplexFloatData. CreateAffector builds the affector from this
 * config and ignores target.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "IncomingDamageAffectorConfig", menuName = "Configs/AffectorsConfigs/IncomingDamageAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор изменяющий вносимый урон по объекту")]
	public class IncomingDamageAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// The label reads IncomingDamageModificator, while the field is IncomingModificator.
		/// Assets store the value under the field name.
		/// </summary>
		[SerializeFieldName("IncomingDamageModificator", "Во сколько раз изменится вносимый урон")]
		[SerializeField]
		public float IncomingModificator;
		[SerializeField]
		[SerializeFieldName("ModificaionType", "Тип модификации ")]
		public NumberModificaionType ModificaionType;	
		
		
		public ComplexFloatData IncomingDamageData = new ComplexFloatData();
		
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new IncomingDamageAffector(this);
		}
	}
}
