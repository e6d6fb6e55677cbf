/*
 * Chooses up to a given number of highest-priority targets for an owner. FindTargets resets the
 * search state, stores the facing direction and the owner's current fire target, then visits every
 * object with a health aspect in the mode's object container. Each candidate gets a priority from
 * TargetingExtensions.GetPriority, plus a configured bonus if it is the current target, and
 * priorities below float.Epsilon are dropped. While the list has room, candidates are appended;
 * once it is full, a candidate replaces the lowest-priority entry only if its priority is strictly
 * higher. The returned list is this controller's own field, is not sorted and is cleared by the
 * next call.
 */
using System;
using System.Collections.Generic;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Guns;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.TargetingSystem
{
    public partial class AimingTargetController
    {
        /// <summary>
        /// Kept in a field because TryAcceptTarget is passed as a callback and cannot receive the
        /// direction as an argument.
        /// </summary>
        private Vector3 facingDirection;

        private int targetsForSearchingCount;
        private IGameObject owner;
        private TargetingConfig targetingConfig;
        
        /// <summary>
        /// The smallest priority in targets and its index, so a full list can reject a weak
        /// candidate without scanning the list again.
        /// </summary>
        private float lowestPriority;
        private int lowestPriorityIndex;
        
        private ComplexFloatValue searchDamageRange;

        /// <summary>
        /// The owner's current fire target, which gets LastTargetExtraCoefficient added to its
        /// priority so that aim tends to stay on it.
        /// </summary>
        private IGameObject lastTarget;

        protected List<AimingTarget> targets = new List<AimingTarget>();
        
        public AimingTargetController(IGameObject owner, TargetingConfig targetingConfig, ComplexFloatValue newSearchDamageRangeValue)
        {
            this.owner = owner;
            this.targetingConfig = targetingConfig;
            searchDamageRange = newSearchDamageRangeValue;
        }

        public List<AimingTarget> FindTargets(Vector3 faceDirection, int maxTargetsCount)
        {
            // Reset before each search; lowestPriority starts at MaxValue so the first accepted
            // target always becomes the lowest.
            targets.Clear();
            lowestPriority = Single.MaxValue;
            lowestPriorityIndex = 0;
            facingDirection = faceDirection;

            targetsForSearchingCount = maxTargetsCount;

            // A null owner or an owner without a fire control aspect leaves lastTarget null, and
            // then no candidate gets the bonus.
            lastTarget = owner?.GetActiveAspect<IFireControlAspect>()?.CurrentActiveTarget;

            // Objects are visited in container order, and when priorities tie, the one accepted
            // first is kept.
            Client.Game.Data.ModeData.ObjectsContainer.ForEach<IHealthAspect>(TryAcceptTarget);

            return targets;
        }

        protected void TryAcceptTarget(IHealthAspect healthAspect)
        {
            var target = healthAspect.Owner;
            var priority = TargetingExtensions.GetPriority(targetingConfig, owner, facingDirection, target, searchDamageRange.CurrentValue);

            // The bonus applies only when the base priority is above zero, so a current target
            // that GetPriority rejects stays rejected.
            if (lastTarget != null && lastTarget == target && priority > 0f)
            {
                priority += targetingConfig.LastTargetExtraCoefficient;
            }

            SetNewAimingTarget(target, priority);
        }

        private void SetNewAimingTarget(IGameObject newTarget, float priority)
        {
            // Rejected candidates never enter the list or change the lowest-priority bookkeeping.
            if (priority < float.Epsilon)
            {
                return;
            }

            if (targets.Count < targetsForSearchingCount)
            {
                // targets.Count is the index the new entry will get, so it is recorded before the
                // Add.
                SetLowestPriority(priority, targets.Count);
                var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, newTarget, facingDirection);
                targets.Add(new AimingTarget(angle, newTarget, priority));
            }
            else
            {
                // Ties are rejected, so an existing entry keeps its place. With maxTargetsCount 0
                // or below, the list is always "full" with lowestPriority still at MaxValue, so
                // nothing is ever added.
                if (priority <= lowestPriority)
                {
                    return;
                }
                
                var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, newTarget, facingDirection);
                // RemoveAt shifts later entries, so the stored index is stale afterwards. For
                // example, with limit 2 and priorities [3, 1], a candidate of 2 removes index 1,
                // giving [3, 2], and the rescan finds the new lowest, 2, at index 1.
                targets.RemoveAt(lowestPriorityIndex);
                targets.Add(new AimingTarget(angle, newTarget, priority));
                
                UpdateLowestPriority();
            }
        }

        private void UpdateLowestPriority()
        {
            // Reset before the rescan so the lowest of the current entries wins, not the removed
            // value.
            lowestPriority = float.MaxValue;
            lowestPriorityIndex = 0;
            for (var i = 0; i < targets.Count; i++)
            {
                SetLowestPriority(targets[i].Priority, i);
            }
        }

        /// <summary>
        /// The strict comparison keeps the earliest index among equal priorities.
        /// </summary>
        private void SetLowestPriority(float newPriority, int index)
        {
            if (newPriority < lowestPriority)
            {
                lowestPriority = newPriority;
                lowestPriorityIndex = index;
            }
        }
    }
}
