/*
 * Wraps a single animation set in an asset config, so configs such as a skill's cast animation can
 * reference it.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.Visual.Particles
{
	[Serializable]
	[CreateAssetMenu(fileName = "SimpleAnimationsSetConfig", menuName = "Configs/AnimationsConfigs/SimpleAnimationsSetConfig")]
	public class SimpleAnimationsSetConfig : UnionConfig
	{
		[SerializeField]
		public Core.Visual.Animations.SimpleAnimationsSet AnimationsSet;
	}
}
