/*
 * Exposes three arrays assigned on a Unity asset through the base-class properties, and puts its
 * show objects into a SkinnedMeshesSet as skinned parts.
 */
using JetBrains.Annotations;
using UnityEngine;
using Core.Visual;
using System;
using Core.Shared.GameLogic.GameObjects;


namespace Core.GameLogic.Aspects.Configs.Visual
{
	[Serializable]
	[CreateAssetMenu(fileName = "SkinedVisualPart", menuName = "Configs/Visual/SkinedVisualPart", order = 0)]
	public class SkinedVisualPartConfig : VisualPartBaseConfig
	{
		[SerializeField, UsedImplicitly]
		private GameObject[] partsForShow;

		[SerializeField, UsedImplicitly]
		private GameObject[] partsForHide;

		[SerializeField, UsedImplicitly]
		private string[] renderPartsForHide;

		public override GameObject[] PartsForShow
		{
			get
			{
				return partsForShow;
			}
		}

		public override GameObject[] PartsForHide
		{
			get
			{
				return partsForHide;
			}
		}

		public override string[] RenderPartsForHide
		{
			get
			{
				return renderPartsForHide;
			}
		}

		/// <summary>
		/// Only partsForShow goes into the set, each element passed to InjectSkinnedPart in array
		/// order; an empty array adds nothing. The hide arrays are only returned by the properties.
		/// </summary>
		public override void AddParts(SkinnedMeshesSet toSet)
		{
			foreach (var visualPart in partsForShow)
			{
				toSet.InjectSkinnedPart(visualPart);
			}
		}
	}
}
