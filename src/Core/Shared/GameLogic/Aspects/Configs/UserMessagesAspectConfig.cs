/*
 * Empty asset config pairing IAspect with BaseAspect; it carries only what AspectConfigBase
 * provides.
 */
using System;
using Core.GameLogic.Aspects;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[UnityEngine.CreateAssetMenu(fileName = "UserMessagesAspect", menuName = "Configs/AspectConfigs/Observers/UserMessagesAspect")]
	public class UserMessagesAspectConfig : AspectConfigBase<IAspect, BaseAspect>
	{

	}
}
