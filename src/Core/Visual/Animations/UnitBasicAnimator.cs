/*
 * Gives each unit its own AnimatorOverrideController so clips can be swapped at runtime by
 * original clip name. Awake builds it from the innermost base controller, copies any overrides the
 * Animator already had, installs it and snapshots the override pairs with a name-to-index table.
 * ReplaceClip records the clip to return to in savedAnimations and stages the new clip in
 * overridePairs; staged changes are applied in one ApplyOverrides call at end of frame by a
 * coroutine, or immediately on disable. Special sets are played by staging clips and setting the
 * play or stop trigger.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;

using UnityEngine;

namespace Core.Visual.Animations
{
    public class UnitBasicAnimator : AnimationEvents
    {
        /// <summary>
        /// Clip that RestoreClip returns to for each original name: the clip in effect at the first
        /// normal replace, or the new clip when overrideBasic is set.
        /// </summary>
        private readonly Dictionary<string, AnimationClip> savedAnimations = new Dictionary<string, AnimationClip>();
        
        private AnimatorOverrideController animatorOverrideController;

        public Animator Animator;
        
        /// <summary>
        /// True while an end-of-frame apply is pending, so only one coroutine is started per batch.
        /// </summary>
        private bool needApplyClips;

        /// <summary>
        /// Copy of the controller's override pairs, edited in place before being applied.
        /// </summary>
        private List<KeyValuePair<AnimationClip, AnimationClip>> overridePairs;
        /// <summary>
        /// Original clip name to its index in overridePairs.
        /// </summary>
        private Dictionary<string, int> overrideIndexesTable;
        
        public bool IsReady => Animator != null && Animator.isInitialized;

        /// <summary>
        /// Puts the set's clips into the special slots and starts the special animation.
        /// </summary>
        public void PlaySpecialAnimationSet(SimpleAnimationsSet animationsSet)
        {
            // Clips go through the extension with safely false, so empty slots in the set are
            // written as null too.
            this.ReplaceSpecial(animationsSet);
            if (Animator == null)
                return;
            // Clearing the opposite trigger keeps a pending stop from firing after play, and the
            // reverse in StopSpecialAnimationSet.
            Animator.ResetTrigger(Core.GameLogic.Aspects.AnimationAspect.ANIMATOR_SPECIAL_STOP);
            Animator.SetTrigger(Core.GameLogic.Aspects.AnimationAspect.ANIMATOR_SPECIAL_PLAY);
        }

        public void StopSpecialAnimationSet()
        {
            if (Animator == null)
                return;
            Animator.ResetTrigger(Core.GameLogic.Aspects.AnimationAspect.ANIMATOR_SPECIAL_PLAY);
            Animator.SetTrigger(Core.GameLogic.Aspects.AnimationAspect.ANIMATOR_SPECIAL_STOP);
        }
        
        [UsedImplicitly]
        protected void Awake()
        {
            // InitOverrideController dereferences Animator, so an Animator must be on the same
            // GameObject.
            Animator = GetComponent<Animator>();

            InitOverrideController();
        }

        [UsedImplicitly]
        protected virtual void OnDisable()
        {
            // Applies staged overrides now instead of leaving them to the end-of-frame coroutine.
            ApplyClips();
        }

        public void ReplaceClip(string originalClipName, AnimationClip overrideClip, bool overrideBasic = false)
        {
            if (animatorOverrideController == null)
            {
                Debug.LogError("Hasn't overide animator");
                return;
            }
            
            // overrideBasic makes the new clip the one RestoreClip returns to.
            if (overrideBasic)
            {
                savedAnimations[originalClipName] = overrideClip;
            }
            else
            {
                // Only the first normal replace records the old clip, so repeated replaces still
                // restore the clip mapped before them.
                if (!savedAnimations.ContainsKey(originalClipName))
                    savedAnimations[originalClipName] = animatorOverrideController[originalClipName];
            }

            AddLateReplaceClips(originalClipName, overrideClip);
        }

        /// <summary>
        /// Names never replaced are ignored.
        /// </summary>
        public void RestoreClip(string originalClipName)
        {
            if (savedAnimations.ContainsKey(originalClipName))
            {
                AddLateReplaceClips(originalClipName, savedAnimations[originalClipName]);
            }
        }

        private void AddLateReplaceClips(string originalClipName, AnimationClip overrideClip)
        {
            // Names not in the base controller's clip list are dropped without a message.
            if (overrideIndexesTable.ContainsKey(originalClipName))
            {
                var clipIndex = overrideIndexesTable[originalClipName];
                // Setting the clip already staged starts no apply.
                if (overridePairs[clipIndex].Value != overrideClip)
                {
                    overridePairs[clipIndex] = new KeyValuePair<AnimationClip, AnimationClip>(overridePairs[clipIndex].Key, overrideClip);
                    if (!needApplyClips)
                        StartCoroutine(LateReplaceClips());
                }
            }
        }

        private IEnumerator LateReplaceClips()
        {
            needApplyClips = true;
            // Replacements made in the same frame are collected and applied together.
            yield return new WaitForEndOfFrame();
            ApplyClips();
        }

        private void ApplyClips()
        {
            if (needApplyClips)
            {
                animatorOverrideController.ApplyOverrides(overridePairs);
            }

            // Cleared even when nothing was pending, so a later change starts a new coroutine.
            needApplyClips = false;
        }
        
        private void InitOverrideController()
        {
            animatorOverrideController = new AnimatorOverrideController();
            // Wraps the innermost controller, so a chain of override controllers becomes a single
            // layer.
            animatorOverrideController.runtimeAnimatorController = GetActiveRuntimeAnimatorController(Animator);
            // Overrides set on the Animator's own override controller are copied so they stay in
            // effect.
            if (Animator.runtimeAnimatorController is AnimatorOverrideController)
            {
                var existingOverrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
                (Animator.runtimeAnimatorController as AnimatorOverrideController).GetOverrides(existingOverrides);
                animatorOverrideController.ApplyOverrides(existingOverrides);
            }
            // Must be installed before the pairs are read so every later edit targets this
            // controller.
            Animator.runtimeAnimatorController = animatorOverrideController;
            overridePairs = new List<KeyValuePair<AnimationClip, AnimationClip>>(animatorOverrideController.overridesCount);
            overrideIndexesTable = new Dictionary<string, int>();
            animatorOverrideController.GetOverrides(overridePairs);
            for (var i = 0; i < overridePairs.Count; i++)
            {
                // Indexed by the original clip's name; if two originals share a name, the later
                // index wins.
                overrideIndexesTable[overridePairs[i].Key.name] = i;
            }
        }

		/// <summary>
		/// Follows runtimeAnimatorController through nested override controllers; override A over
		/// override B over controller C returns C.
		/// </summary>
		private RuntimeAnimatorController GetActiveRuntimeAnimatorController(Animator animator)
		{
			var activeClip = animator.runtimeAnimatorController;
			var activeOverrideClip = activeClip as AnimatorOverrideController;
			while (activeOverrideClip != null)
			{
				activeClip = activeOverrideClip.runtimeAnimatorController;
				activeOverrideClip = activeClip as AnimatorOverrideController;
			}

			return activeClip;
		}
    }
}
