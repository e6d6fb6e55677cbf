/*
 * Same shape as the skinned part config, plus a rootName string. Its show objects go into a
 * SkinnedMeshesSet as solid parts, and every one is paired with that single root name.
 */
using JetBrains.Annotations;
using UnityEngine;
using Core.Visual;
using System;
using Core.Shared.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.Configs.Visual
{
	[Serializable]
	[CreateAssetMenu(fileName = "SolidVisualPart", menuName = "Configs/Visual/SolidVisualPart", order = 0)]
	public class SolidVisualPartConfig : VisualPartBaseConfig
	{
		[SerializeField, UsedImplicitly]
		private GameObject[] partsForShow;

		/// <summary>
		/// One name is shared by all entries of partsForShow; AddParts passes it unchanged with
		/// each object.
		/// </summary>
		[SerializeField, UsedImplicitly]
		private string rootName;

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
		/// Calls AddSolidPart once per show object, in array order, with the same rootName; an
		/// empty array leaves the set untouched.
		/// </summary>
		public override void AddParts(SkinnedMeshesSet toSet)
		{
			foreach (var visualPart in partsForShow)
			{
				toSet.AddSolidPart(visualPart, rootName);
			}
		}
	}
}
