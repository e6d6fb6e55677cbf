/*
 * Sound setup for an object's sound effect aspect. It holds fixed clips for enter, process, death
 * and sold events, an optional layer and sublayer name, and a free list of clips keyed by string
 * id. AudioClipInfoWithId is the element type of that list.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Sounds;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.GameLogic.Aspects.Configs
{
	
	[System.Serializable]
	public class AudioClipInfoWithId
	{
		public string Id;
		public AudioClipInfo Clip;
	}
	
	[CreateAssetMenu(fileName = "SoundEffectAspectConfig", menuName = "Configs/AspectConfigs/SoundEffects/SoundEffectAspectConfig")]
	[Serializable]
	public class SoundEffectAspectConfig : AspectConfigBase<ISoundEffectAspect, SoundEffectAspect>
	{
		[Header("Events:")]
		
		
		public AudioClipInfo AudioOnEnter;
		public ProccesAudioClipInfo AudioOnProccess;
		public AudioClipInfo AudioOnDeath;
		public AudioClipInfo AudioOnSold;
		
		[Header("Optional:")]
		[Tooltip("Sub-Слой, в котором звуки будут воспроизводиться. Например: Если LayerName = 'Monster', то итоговый слой будет: Effects.Monster. ")]
		[Space()]
		public string SubLayerName;
		public string LayerName;
		
		[SerializeField]
		public List<AudioClipInfoWithId> CustomAudioEffects = new List<AudioClipInfoWithId>();
		
	}
}
