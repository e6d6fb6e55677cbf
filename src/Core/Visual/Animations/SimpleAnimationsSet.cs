/*
 * Serializable group of start, loop and end clips, with optional extra start clips that a separate
 * state object cycles through. GetStart without state always returns the main start clip; with
 * state it uses StartClipIndex, where 0 means the main clip and 1 to n the extra clips, then
 * advances the index modulo n + 1. Equal compares only the three main clips.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Visual.Animations
{
	[Serializable]
	public struct SimpleAnimationsSet
	{
		/// <summary>
		/// FormerlySerializedAs keeps data saved under the older field names.
		/// </summary>
		[SerializeField, FormerlySerializedAs("StartClip")]
		private AnimationClip startClip;
		[SerializeField, FormerlySerializedAs("LoopClip")]
		private AnimationClip loopClip;
		[SerializeField, FormerlySerializedAs("EndClip")]
		private AnimationClip endClip;

		[SerializeField]
		private AnimationClip[] additionalStartClips;

		[SerializeField] 
		public TimeOffsets Offsets;

		public bool HasStart => startClip != null;
		public bool HasLoop => loopClip != null;
		public bool HasEnd => endClip != null;

		public bool HasSomeAnimation => HasStart || HasLoop || HasEnd;
		
		/// <summary>
		/// Extra start clips and Offsets are not compared.
		/// </summary>
		public bool Equal(SimpleAnimationsSet set)
		{
			return startClip == set.startClip &&
			       loopClip == set.loopClip &&
			       endClip == set.endClip;
		}

		public AnimationClip GetStart(SimpleAnimationsSetState state = null)
		{
			var clip = startClip;
			// With no extra clips the state index is never advanced.
			if (state != null && additionalStartClips != null && additionalStartClips.Length > 0)
			{
				// Example with two extra clips: indexes 0, 1, 2, 0 yield the main start clip,
				// extra clip one, extra clip two, then the main clip again.
				if (state.StartClipIndex > 0 && state.StartClipIndex <= additionalStartClips.Length)
				{
					clip = additionalStartClips[state.StartClipIndex - 1];
				}
				// Wraps over n + 1 values so the main start clip takes part in the cycle.
				state.StartClipIndex = (state.StartClipIndex + 1) % (additionalStartClips.Length + 1);
			}

			return clip;
		}

		public AnimationClip GetLoop()
		{
			return loopClip;
		}

		public AnimationClip GetEnd()
		{
			return endClip;
		}

		public SimpleAnimationsSetState GetNewState()
		{
			// Being a struct, the set is copied into the state, so later changes to this instance
			// do not reach it.
			return new SimpleAnimationsSetState(this);
		}

		public class SimpleAnimationsSetState
		{
			/// <summary>
			/// Index of the next start clip: 0 is the main clip, k is additionalStartClips[k - 1].
			/// </summary>
			public int StartClipIndex;

			public SimpleAnimationsSet Set { get;  }
			
			public SimpleAnimationsSetState(SimpleAnimationsSet set)
			{
				Set = set;
			}
		}

		private string ClipsAsString(AnimationClip[] clips)
		{
			var result = string.Empty;
			foreach (var clip in clips)
			{
				result += $"{clip} ";
			}

			return result;
		}

		[Serializable]
		public struct TimeOffsets
		{
			[SerializeField]
			public float Start;
			[SerializeField]
			public float End;
		}
	}
}
