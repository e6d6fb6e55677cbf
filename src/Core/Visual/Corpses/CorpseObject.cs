/*
 * Plays a death pose on a pooled corpse and then returns the corpse to the object cache.
 * Initialize adopts the dead unit's model, picks a random animation set and starts a coroutine.
 * The coroutine snaps the body onto the nav mesh, waits out the loop clip, then sinks the body
 * until a time budget runs out. Every exit, including bad input, goes through SendToCache, which
 * stops the special animation and caches the skinned mesh animator before the corpse itself.
 */
using System;
using System.Collections;
using Core.Factories;
using Core.Shared.GameLogic.GameObjects;
using Core.Sounds;
using Core.Shared.Visual;
using Core.Visual.Animations;
using Core.Visual.Particles;
using System.Collections.Generic;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.Visual.Corpses
{
    public class CorpseObject : SimpleVisualGameObject
    {
        private IVisualTransform VisualTransform;
        private CorpseOptions Options;

        #region baseMethods
        public void Initialize(IVisualTransform visualTransform, CorpseOptions options, IGameObject previusOwner)
        {
            // With no model or no animation set there is nothing to show, so the corpse is
            // recycled at once.
            if (visualTransform == null || !HasAnimations(options))
            {
                SendToCache();
                return;
            }

            VisualTransform = visualTransform;
            AddChild(VisualTransform, null, true);

            Options = options;

            PlayAnimation();
        }

        private IEnumerator DeadCoroutine(float animationTime)
        {
            // All times below are measured from the start of this coroutine.
            var finishTime = Time.time;
            var startPoint = NavMeshHelper.FindNavmeshPoint(transform.position, 10);
            // Moves at 10 units per second toward the nav mesh point until within sqrt(0.1), about
            // 0.32 units.
            while ((transform.position - startPoint).sqrMagnitude > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, startPoint, Time.deltaTime * 10);
                yield return null;
            }
            var currentTime = Time.time - finishTime;
            // Example: a 2 s clip with 0.5 s spent snapping leaves a 1.5 s wait. If snapping took
            // longer than the clip, there is no wait.
            var delay = animationTime - currentTime;
            if (delay > 0)
                yield return new WaitForSeconds(delay);

            // Sinking ends MoveDownTime + animationTime seconds after the start. With a 2 s clip
            // and MoveDownTime 3, that is 5 s, so about 3 s of sinking if snapping finished within
            // the clip.
            var endTime = Options.MoveDownTime + animationTime;
            while (Time.time - finishTime < endTime)
            {
                transform.position += Vector3.down * Options.MoveDownSpeed * Time.deltaTime;
                yield return null;
            }

            SendToCache();
        }
        #endregion
        
        private void SendToCache()
        {
            ClearAnimation();

            // VisualTransform is null when Initialize bailed out early, so the lookup is
            // null-conditional and only logs an error.
            var animator = VisualTransform?.transform.GetComponentInChildren<SkinnedMeshUnitAnimator>();
            if (animator != null)
            {
                animator.SendToCache();
            }
            else
            {
                Debug.LogErrorVisuals("Corpse can't find: " + typeof(SkinnedMeshUnitAnimator).Name);
            }

            Client.Game.GameObjectFactory.SendToCache(this);
        }

        private bool HasAnimations(CorpseOptions options)
        {
            return options.AnimationSets != null && options.AnimationSets.Length > 0;
        }

        private void PlayAnimation()
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Length - 1 can be picked.
            var animationSet = Options.AnimationSets[UnityEngine.Random.Range(0, Options.AnimationSets.Length)];
            if (!animationSet.HasLoop)
            {
                Debug.LogErrorVisuals("Corpse hasn't Anim Clip!");
                SendToCache();
                return;
            }
            var basicAnimator = VisualTransform.transform.GetComponentInChildren<UnitBasicAnimator>();
            if (basicAnimator != null)
                basicAnimator.PlaySpecialAnimationSet(animationSet);

            StartCoroutine(DeadCoroutine(animationSet.GetLoop().length));
        }

        private void ClearAnimation()
        {
            var basicAnimator = VisualTransform?.transform?.GetComponentInChildren<UnitBasicAnimator>();
            if (basicAnimator != null)
                basicAnimator.StopSpecialAnimationSet();
        }
    }
}
