/*
 * Holds per-skill visual and audio settings. These are a cast animation, a flag for hiding the
 * weapon, particles for the cast and for the moment of use with a spawn place for each, and sounds
 * on cast, during the cast and on use.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visual.Particles;
using Core.Sounds;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.Visual
{
	[Serializable]
	[SerializeConfigInfo("Конфиг визуала скила, редактируется на клиенте.")]
	[CreateAssetMenu(fileName = "SkillVisualConfig", menuName = "Configs/SkillConfigs/SkillVisualConfig")]
	public class SkillVisualConfig : UnionConfig
	{
		[SerializeField]
		public SimpleAnimationsSetConfig CastAnimationSet;

		[SerializeField]
		public bool HideWeapon;

		[Tooltip("место где будем спавнить партикл, который проигрывается при касте")]
		[SerializeField]
		public SpawnParticleType SpawnParticleForCast;

		[Tooltip("Сет партикла проигрываемый при касте.")]
		[SerializeField]
		public ParticleConfig CastParticle;

		[Tooltip("место где будем спавнить партикл, который проигрывается когдда скил скащен")]
		[SerializeField]
		public SpawnParticleType SpawnParticleForSkillUse;

		/// <summary>
		/// FormerlySerializedAs loads assets saved under the old name SkillReadyParticle into this
		/// field.
		/// </summary>
		[FormerlySerializedAs("SkillReadyParticle")]
		[Tooltip("Сет партикла проигрываемый когда скилл непосредственно скащен.")]
		[SerializeField]
		public ParticleConfig SkillUseParticle;

		[SerializeField]
		public AudioClipInfo OnCastSound;

		[SerializeField]
		public ProccesAudioClipInfo CastLoopSound;

		[SerializeField]
		public AudioClipInfo OnUseSound;
	}
}
