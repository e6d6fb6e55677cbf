/*
 * Asset config binding IUserUIAspect to UserUIAspect, with one added field.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.CombineValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "UserUIAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/UserUIAspect", order = 1)]
	public class UserUIAspectConfig : AspectConfigBase<IUserUIAspect, UserUIAspect>
	{
		/// <summary>
		/// New assets start with BaseValue false; a value saved in an asset replaces this
		/// initializer.
		/// </summary>
		public CombineBoolData SilenceData = new CombineBoolData{ BaseValue = false};
	}
}
