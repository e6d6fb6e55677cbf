/*
 * Hat config identified by a PlayFab id, which exposes its serialized id and default skin as
 * read-only properties.
 */
using System;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Visual
{
	[Serializable]
	[CreateAssetMenu(fileName = "HatConfig", menuName = "Configs/Visual/HatsConfigs/HatConfig", order = 0)]
	public class HatConfig : UnionConfig, IPlayfabIdConfig
	{
		[SerializeField]
		protected string playFabId;

		[SerializeField]
		protected HatSkinConfig defaultHat;

		public string PlayFabId => playFabId;

		public HatSkinConfig DefaultHat => defaultHat;
	}
}
