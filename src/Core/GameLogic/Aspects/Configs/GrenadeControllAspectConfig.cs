/*
 * Config for the grenade control aspect whose only own field is the layer mask that counts as
 * ground.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "GrenadeControllAspect", menuName = "Configs/AspectConfigs/Other/GrenadeControllAspect")]
	[System.Serializable]
	public class GrenadeControllAspectConfig : AspectConfigBase<IGrenadeControllAspect, GrenadeControllAspect>
	{
		/// <summary>
		/// A LayerMask is a bit set of Unity layers, so several layers can count as ground at once.
		/// </summary>
		[SerializeField] public LayerMask GraundLayerMask;
	}
}
