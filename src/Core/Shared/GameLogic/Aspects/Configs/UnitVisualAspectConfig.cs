/*
 * Asset config that binds IVisualAspect to UnitVisualAspect through AspectConfigBase. It holds two
 * inspector-assigned references: a base visual GameObject prefab and a SkinnedMeshesSetPrefab
 * stored as PlayerMeshesSetPrefab.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "UnitVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/UnitVisualAspect")]
	public class UnitVisualAspectConfig : AspectConfigBase<IVisualAspect, UnitVisualAspect>
	{
		[SerializeField, UsedImplicitly]
		public GameObject BaseVisualPrefab;

		[UsedImplicitly, SerializeField]
		public SkinnedMeshesSetPrefab PlayerMeshesSetPrefab;
	}
}
