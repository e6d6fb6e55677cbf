/*
 * Config that ties IWaterLossModificator to Monsters.AddWaterLossModificatorAspect and stores a
 * duration and a value for the modifier.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
	[CreateAssetMenu(fileName = "AddWaterLossModificatorAspect", menuName = "Configs/AspectConfigs/MonstersConfigs/AddWaterLossModificatorAspect")]
	[System.Serializable]
	public class AddWaterLossModificatorAspectConfig : AspectConfigBase<IWaterLossModificator, Monsters.AddWaterLossModificatorAspect>
	{
		/// <summary>
		/// 15 * 60 evaluates to 900.
		/// </summary>
		public float ModificatorDuration = 15 * 60;
		public int ModificatorValue = 4;
	}
}
