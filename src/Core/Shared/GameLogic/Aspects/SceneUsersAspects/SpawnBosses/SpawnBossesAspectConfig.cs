/*
 * Boss spawn config for SpawnBossesAspect. It holds a list, empty by default, of SpawnBossElement
 * pairs, each linking a boss GameObjectConfig to an unlockable point GameObjectConfig.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.SceneUsersAspects.SpawnBosses
{
	[CreateAssetMenu(fileName = "SpawnBossesAspectConfig", menuName = "Configs/AspectConfigs/SceneUserConfigs/SpawnBossesAspectConfig")]
	[System.Serializable]
	public class SpawnBossesAspectConfig : AspectConfigBase<ISpawnBossesAspect, Aspects.ActionAspects.SpawnBossesAspect>
	{
		public List<SpawnBossElement> SpawnBossElements = new List<SpawnBossElement>();
	}
	
	[System.Serializable]
	public class SpawnBossElement
	{
		public GameObjectConfig BossConfig;
		public GameObjectConfig UnlockablePointConfig;
	}
}
