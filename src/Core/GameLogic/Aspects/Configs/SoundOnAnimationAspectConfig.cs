/*
 * Sound setup for animation-driven playback. It holds one footstep clip, clips keyed by animation
 * event name, an optional sublayer, and a minimum gap between footstep sounds.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Sounds;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "SoundOnAnimationAspectConfig", menuName = "Configs/AspectConfigs/SoundEffects/SoundOnAnimationAspectConfig")]
	[Serializable]
	public class SoundOnAnimationAspectConfig: AspectConfigBase<ISoundOnAnimationAspect, SoundOnAnimationAspect>
	{
		[Serializable]
		public class EventAudioClipInfo
		{
			public string EventKey;
			public AudioClipInfo OnEvent;
		}
		
		/// <summary>
		/// Default value for MinFootstepTimeout below.
		/// </summary>
		private const float DEFAULT_FOOTSTEP_TIMEOUT = 0.1f;
		
		#region Footstep settings

		public AudioClipInfo OnFootsteps;

		[Header("Other Events")]
		public EventAudioClipInfo[] OnOtherEvents;
		
		[Space()]
		[Header("Optional:")]
		[Tooltip("Sub-Слой, в котором звуки будут воспроизводиться. Например: Если LayerName = 'Monster', то итоговый слой будет: Effects.Monster. ")]
		public string SubLayerName;
		
		#endregion

		/// <summary>
		/// Range only limits the inspector slider to 0..2. Values assigned from code are not
		/// clamped.
		/// </summary>
		[Header("Footstep Events")]
		[Range(0, 2)]
		public float MinFootstepTimeout = DEFAULT_FOOTSTEP_TIMEOUT;
	}
}
