/*
 * Movement settings for ToPointMovableAspect: flying speed, position update and BadDistance, each
 * defaulting to 1.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "ToPointMovableAspectConfig", menuName = "Configs/AspectConfigs/MovableAspectConfigs/ToPointMovableAspectConfig")]
	[Serializable]
	public class ToPointMovableAspectConfig : AspectConfigBase<IMovableAspect, ToPointMovableAspect>
	{
		[SerializeField] public float FlyingSpeed = 1f;
		[SerializeField] public float PositionUpdate = 1f;
		[SerializeField] public float BadDistance = 1f;
	}
}
