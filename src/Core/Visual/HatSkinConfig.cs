/*
 * Defines a hat skin as an array of visual part configs that together make up the hat.
 */
using System;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Visual
{
	[Serializable]
	[CreateAssetMenu(fileName = "HatSkinConfig", menuName = "Configs/Visual/HatsConfigs/HatSkinConfig", order = 1)]
	public class HatSkinConfig : UnionConfig
	{
		[SerializeField]
		public VisualPartBaseConfig[] HatParts;
	}
}
