/*
 * Aura settings for MathAuraAspect: a radius (default 4), affectors tied to being in the aura,
 * affectors applied on a repeat, an update delay (default 1) and an Is2D flag (default true).
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "MathAuraAspect", menuName = "Configs/AspectConfigs/AuraAspectsConfigs/MathAuraAspect")]
	[System.Serializable]
	public class MathAuraAspectConfig : AspectConfigBase<IAuraAspect, MathAuraAspect>
	{
		[SerializeField] public float AuraRadius = 4.0f;
		[SerializeFieldName("Affectors InAura",
			"Аффекторы, которые накладываются при входе в ауру и снимаются при выходе из нее")]
		[SerializeField] public AffectorConfig[] InAuraAffectors;
		[SerializeFieldName("Affectors Updatable",
			"Аффекторы, которые накладываются на обьекты в ауре, с некоторой частотой(заданной в ауре)")]
		[SerializeField] public AffectorConfig[] UpdatableAuraAffectors;
		[SerializeField] public float UpdateDelay = 1;
		[SerializeField] public bool Is2D = true;
	}
}
