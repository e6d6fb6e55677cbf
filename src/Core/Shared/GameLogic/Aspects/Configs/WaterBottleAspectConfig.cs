/*
 * Declares two asset configs that bind IWaterBottleAspect to different implementations,
 * WaterBottleAspect and WDWaterBottleAspect. Both default CaptureBottleTime to 2.0, and only the
 * second adds LifeTime.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "WaterBottleAspectConfig", menuName = "Configs/AspectConfigs/WaterBottle/WaterBottleAspectConfig")]
	public class WaterBottleAspectConfig : AspectConfigBase<IWaterBottleAspect, Scripts.Core.GameLogic.Aspects.WaterBottleAspect>
	{
		[SerializeField]
		public float CaptureBottleTime = 2.0f;
	}

	[Serializable]
	[CreateAssetMenu(fileName = "WDWaterBottleAspectConfig", menuName = "Configs/AspectConfigs/WaterBottle/WDWaterBottleAspectConfig")]
	public class WDWaterBottleAspectConfig : AspectConfigBase<IWaterBottleAspect, Scripts.Core.GameLogic.Aspects.WDWaterBottleAspect>
	{
		[SerializeField]
		public float CaptureBottleTime = 2.0f;
		/// <summary>
		/// Defaults to 20.0 for newly created assets; existing assets keep their saved value.
		/// </summary>
		[SerializeField]
		public float LifeTime = 20.0f;
	}
}
