/*
 * Config tying ISpawnTimerAspect to SpawnTimerAspect; it declares no fields of its own.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "SpawnTimerAspectConfig", menuName = "Configs/AspectConfigs/Other/SpawnTimerAspect")]
	[System.Serializable]
	public class SpawnTimerAspectConfig : AspectConfigBase<ISpawnTimerAspect, SpawnTimerAspect>
	{
	}
}
