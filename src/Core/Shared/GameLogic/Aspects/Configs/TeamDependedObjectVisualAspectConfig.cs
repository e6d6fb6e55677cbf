/*
 * Visual config whose prefabs depend on team. Each TeamDependendObject pairs a Team with prefabs,
 * and TeamsElements holds such pairs. DefaultElement is a separate pair outside the array. The
 * IVisualAspect alias binds that name to Core.GameLogic.Aspects.IVisualAspect.
 */
using System;
using UnityEngine;
using Core.GameLogic.Aspects;
using IVisualAspect = Core.GameLogic.Aspects.IVisualAspect;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	public class TeamDependendObject
	{
		[SerializeField] public Team Team;
		[SerializeField] public GameObject[] ObjectsForInstantiate;
	}

	[CreateAssetMenu(fileName = "TeamDependedObjectVisualAspectConfig", menuName = "Configs/AspectConfigs/VisualAspectConfigs/TeamDependedObjectVisualAspectConfig")]
	[Serializable]
	public class TeamDependedObjectVisualAspectConfig : AspectConfigBase<IVisualAspect, TeamDependedObjectVisualAspect>
	{
		[SerializeField]
		public TeamDependendObject DefaultElement;
		[SerializeField]
		public bool IsFogOfWarActive;
		[SerializeField]
		public TeamDependendObject[] TeamsElements;
	}
}
