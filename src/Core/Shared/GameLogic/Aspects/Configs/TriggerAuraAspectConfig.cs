/*
 * Aura settings for TriggerAuraAspect: the same two affector lists and update delay (default 1) as
 * MathAuraAspectConfig, but with no radius or Is2D field.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "TriggerAuraAspect", menuName = "Configs/AspectConfigs/AuraAspectsConfigs/TriggerAuraAspect")]
	[System.Serializable]
	public class TriggerAuraAspectConfig : AspectConfigBase<IAuraAspect, TriggerAuraAspect>
	{
		[SerializeFieldName("Affectors InAura",
			"Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
		[SerializeField] public AffectorConfig[] InAuraAffectors;
		[SerializeFieldName("Affectors Updatable",
			"Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
		[SerializeField] public AffectorConfig[] UpdatableAuraAffectors;
		[SerializeField] public float UpdateDelay = 1;
	}
}
