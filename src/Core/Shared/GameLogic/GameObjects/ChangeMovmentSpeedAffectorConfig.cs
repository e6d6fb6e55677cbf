/*
 * Holds a speed change for a movement-speed affector as a plain multiplier, a
 * NumberModificaionType and a ComplexFloatData. CreateAffector ignores its target argument and
 * builds a ChangeMovmentSpeedAffector from the config alone.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{	[CreateAssetMenu(fileName = "ChangeMovmentSpeedAffectorConfig", menuName = "Configs/AffectorsConfigs/ChangeMovmentSpeedAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор изменяющий скорость ")]
	public class ChangeMovmentSpeedAffectorConfig : AffectorConfig
	{
		[SerializeFieldName("ChangeSpeedModificator", "Во сколько раз изменится скорость ")]
		[SerializeField]
		public float ChangeSpeedModificator;
		[SerializeField]
		[SerializeFieldName("ModificaionType", "Тип модификации ")]
		public NumberModificaionType ModificaionType;	
		/// <summary>
		/// Has no label attribute and starts as a default ComplexFloatData, separate from
		/// ChangeSpeedModificator.
		/// </summary>
		[SerializeField]
		public ComplexFloatData  ChangeMovement = new ComplexFloatData();
		
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new ChangeMovmentSpeedAffector(this);
		}
	}
}
