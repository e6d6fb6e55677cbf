/*
 * Sound set for an affector, with one clip for its start, one for its end, and a process clip for
 * while it lasts.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Sounds;
using UnityEngine;

namespace Core.Shared.Visual.Sounds
{
	[Serializable]
	[CreateAssetMenu(fileName = "AffectorSoundConfig", menuName = "Configs/AffectorSound/AffectorSoundConfig")]
	[SerializeConfigInfo("Конфиг звуков аффектора. Редактируется на клиенте.")]
	public class SoundAffectorConfig : UnionConfig
	{
		public AudioClipInfo OnStart;

		public AudioClipInfo OnEnd;

		public ProccesAudioClipInfo OnProccess;
	}
}
