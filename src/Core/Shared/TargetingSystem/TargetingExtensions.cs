/*
 * Scores candidate targets for aiming and picks the best one. FindTarget walks every object with a
 * health aspect in the current mode's container, while FindTargetForTutorial walks the tutorial
 * controller's per-team target lists. Both pass each candidate to a priority function and keep the
 * highest positive score as an AimingTarget with its angle. GetPriority chains filters that return
 * -1 to reject: distance, team, exclusion conditions, excluded groups, fog of war, angle cone and
 * line of sight. It then multiplies a group weight by an angle falloff and a low-health bonus. The
 * tutorial variant keeps only distance, angle and line of sight, starting from a weight of 1.
 */
using ClientSideTutorials.Scripts.Tutorial;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.TargetingSystem
{
    public static class TargetingExtensions
    {
        /// <summary>
        /// Read afresh on every access, so each search uses whatever mode data the client holds at
        /// that moment.
        /// </summary>
        private static global::Core.Shared.GameLogic.GameModes.InGameMode ModeData => global::Core.Client.Game.Data.ModeData;
        

        /// <summary>
        /// Returns null when no candidate scores above float.Epsilon. Rejected candidates score -1
        /// from GetPriority, so they can never replace the current best.
        /// </summary>
        public static AimingTarget FindTarget(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, float searchRange)
        {
            AimingTarget resultTarget = null;
            // Starting below any real score lets the first positive candidate win. Later ones must
            // be strictly greater, so on a tie the one met earlier in container order stays.
            var priority = float.MinValue;
            ModeData.ObjectsContainer.ForEach<IHealthAspect>((anyTargeHealth) =>
            {
                var target = anyTargeHealth.Owner;
                var localPriority = targetingConfig.GetPriority(owner, searchingDirection, target, searchRange);
                if (localPriority > float.Epsilon && localPriority > priority)
                {
                    priority = localPriority;
                    var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);
                    resultTarget = new AimingTarget(angle, target, localPriority);
                }
            });
            return resultTarget;
        }

        /// <summary>
        /// Tutorial search over the targets registered with TutorialTargetingController, grouped by
        /// team. Returns null when owner is null, has no active team aspect, or no target scores
        /// above 0.
        /// </summary>
        public static AimingTarget FindTargetForTutorial(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, float searchRange)
        {
            AimingTarget resultTarget = null;
            var priority = float.MinValue;

            var ownerTeam = owner == null ? null : owner.GetActiveAspect<ITeamAspect>();

            if(ownerTeam == null)
                return null;

            var targetDictionary = TutorialTargetingController.Instance.GetTargets;

            foreach (var pair in targetDictionary)
            {
                // Entries keyed by the owner's own team are skipped, so only other teams' targets
                // are scored.
                if (pair.Key.Equals(ownerTeam.Team))
                {
                    continue;
                }

                foreach (var target in pair.Value)
                {
                    var localPriority = targetingConfig.GetTutorialPriority(owner, searchingDirection, target, searchRange);
                    if (localPriority > 0 && localPriority > priority)
                    {
                        priority = localPriority;
                        var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);
                        resultTarget = new AimingTarget(angle, target, localPriority);
                    }
                }
            }

            return resultTarget;
        }

        /// <summary>
        /// Reduced scoring for tutorial targets, with no null, team, exclusion, fog, group or
        /// health checks. It starts at 1, so an in-range visible target with no angle penalty
        /// scores exactly 1.
        /// </summary>
        private static float GetTutorialPriority(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, IGameObject target, float searchRange)
        {
            if (target.Equals(owner))
                return -1;
            
            if (MathHelper.IsPointOutsideDistance(target.Position, owner.Position, searchRange))
                return -1;
            
            var finalPriority = 1f;

            if (targetingConfig.TargetSearchingAngle > float.Epsilon)
            {
                var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);
                if (angle > targetingConfig.TargetSearchingAngle)
                    return -1;

                if (angle > float.Epsilon)
                    finalPriority *= 1 - Mathf.Clamp01(angle / targetingConfig.TargetSearchingAngle);
            }

            if (!targetingConfig.IsTargetRaycastedBySimpleRaycast(owner, target, searchRange))
                return -1;
            return finalPriority;
        }

        /// <summary>
        /// Scores one target for the owner. Any rejection returns -1; otherwise the score is group
        /// weight × angle falloff × health factor. The physics raycast comes after every other
        /// filter, so it only runs for candidates that passed them.
        /// </summary>
        public static float GetPriority(this TargetingConfig targetingConfig, IGameObject owner, Vector3 searchingDirection, IGameObject target, float searchRange)
        {
            if (target == null || owner == null)
                return -1;
            
            // An object never targets itself.
            if (target.Equals(owner))
                return -1;
            
            
            if (MathHelper.IsPointOutsideDistance(target.Position, owner.Position, searchRange))
                return -1;
            
            if (!targetingConfig.TargetingTeam.IsValidFor(owner, target))
                return -1;

            if (targetingConfig.IsTargetExcludedConditionsAreExecuted(owner, target))
                return -1;
            
            if (targetingConfig.IsTargetExcludedFromTag(owner, target))
                return -1;
            
            if (targetingConfig.IsTargetExcludedFromFog(owner, target))
                return -1;

            // The group weight is the base score. A weight under float.Epsilon, including zero or
            // negative, rejects the target outright rather than ranking it last.
            var finalPriority = targetingConfig.GetGroupPriorityCoefficient(target);

            if (finalPriority < float.Epsilon)
                return -1;

            // A cone is enforced only when TargetSearchingAngle is positive; otherwise direction
            // is ignored. Inside the cone the score falls linearly to zero at the edge. With a
            // limit of 60, a target at angle 15 keeps 1 - 15/60 = 0.75 of its weight. A target at
            // exactly 60 keeps 0, which then fails FindTarget's positive-score test.
            if (targetingConfig.TargetSearchingAngle > float.Epsilon)
            {
                var angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(owner, target, searchingDirection);
                if (angle > targetingConfig.TargetSearchingAngle)
                    return -1;

                if (angle > float.Epsilon)
                    finalPriority *= 1 - Mathf.Clamp01(angle / targetingConfig.TargetSearchingAngle);
            }

            if (!targetingConfig.IsTargetRaycastedBySimpleRaycast(owner, target, searchRange))
                return -1;

            // With a non-negative AutoAimingHealthCoefficient this factor is at least 1, so it
            // boosts damaged targets rather than penalising healthy ones.
            finalPriority *= targetingConfig.GetHealthCoefficientForAimingTarget(target);

            return finalPriority;
        }

        /// <summary>
        /// Maps health percent onto a multiplier of 1 + AutoAimingHealthCoefficient × t. Here t is
        /// 1 below the bottom limit, 0 above the top limit, and falls linearly between them.
        /// Objects without a health aspect get a neutral 1.
        /// </summary>
        public static float GetHealthCoefficientForAimingTarget(this TargetingConfig targetingConfig, IGameObject target)
        {
            var health = target.GetActiveAspect<IHealthAspect>();
            if (health == null)
                return 1;

            float finalCoefficient;
            var healthPercent = health.HealthPercent;
            if (healthPercent < targetingConfig.AutoAimingHealthBottomLimit)
            {
                finalCoefficient = 1;
            }
            else if (healthPercent > targetingConfig.AutoAimingHealthTopLimit)
            {
                finalCoefficient = 0;
            }
            else
            {
                // Example: bottom 20, top 80 and health 50 give (80 - 50) / 60 = 0.5. With a
                // coefficient of 2, the result is 1 + 2 × 0.5 = 2.
                finalCoefficient = (targetingConfig.AutoAimingHealthTopLimit - healthPercent) / (targetingConfig.AutoAimingHealthTopLimit - targetingConfig.AutoAimingHealthBottomLimit);
            }

            return 1 + targetingConfig.AutoAimingHealthCoefficient * Mathf.Clamp(finalCoefficient, 0, 1);
        }

        /// <summary>
        /// Returns the PriorityValue of the first entry in TargetingGroupPriorities that shares any
        /// group with the target, so array order decides between entries that both match.
        /// NotFoundGroupPriority applies when none match, including when the array is empty.
        /// </summary>
        public static float GetGroupPriorityCoefficient(this TargetingConfig targetingConfig, IGameObject target)
        {
            for (var i = 0; i < targetingConfig.TargetingGroupPriorities.Length; i++)
            foreach(var targetingGroup in targetingConfig.TargetingGroupPriorities[i].TargetingGroup.Groups)
                if (target.GetGroups.Contains(targetingGroup))
                    return targetingConfig.TargetingGroupPriorities[i].PriorityValue;

            return targetingConfig.NotFoundGroupPriority;
        }

        /// <summary>
        /// True as soon as any configured excluding condition holds for this owner/target pair. A
        /// null or empty condition list excludes nothing.
        /// </summary>
        public static bool IsTargetExcludedConditionsAreExecuted(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if (targetingConfig.TargetingExcludingConditions != null && targetingConfig.TargetingExcludingConditions.Length > 0)
            {
                for (int k = 0; k < targetingConfig.TargetingExcludingConditions.Length; k++)
                {
                    bool interactionResult;
                    interactionResult = targetingConfig.TargetingExcludingConditions[k].GetCondition(owner, target);
                    if (interactionResult)
                    {
                        return true;
       
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when the target belongs to a group listed in an ExcludedTargetingGroup entry. A
        /// null list excludes nothing.
        /// </summary>
        public static bool IsTargetExcludedFromTag(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if (targetingConfig.ExcludedTargetingGroup == null)
                return false;

            foreach (var excludedTargetingGroup in targetingConfig.ExcludedTargetingGroup)
            {
                if (excludedTargetingGroup.Groups == null)
                    return false;
                foreach (var excludedTargetingGroupGroup in excludedTargetingGroup.Groups)
                    if (target.GetGroups.Contains(excludedTargetingGroupGroup))
                        return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Fog of war counts only when ValidateFogOfWar is set. Targets without an active fog
        /// aspect are never hidden by it; those with one are excluded while not visible.
        /// </summary>
        public static bool IsTargetExcludedFromFog(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target)
        {
            if(!targetingConfig.ValidateFogOfWar)
                return false;
            
            var fogOfWarActorAspect = target.GetActiveAspect<IFogOfWarActorAspect>();
            if(fogOfWarActorAspect == null)
                return false;

            return !fogOfWarActorAspect.IsVisible;
        }

        /// <summary>
        /// Line-of-sight gate chosen by RaycastType. An unrecognised type logs an error and lets
        /// the target pass.
        /// </summary>
        public static bool IsTargetRaycastedBySimpleRaycast(this TargetingConfig targetingConfig, IGameObject owner, IGameObject target, float searchRange)
        {
            switch (targetingConfig.RaycastType)
            {
                case TargetingRaycastType.WithoutRaycast:
                    return true;
                case TargetingRaycastType.WithRaycast:
                    return SimpleRayCast(owner, target, searchRange);
                default:
                    Debug.LogError("not implemented raycastType: " + targetingConfig.RaycastType);
                    return true;
            }
        }
        
        /// <summary>
        /// Casts from the centre of the owner's collider bounds toward the centre of the target's,
        /// limited to searchRange and the configured FireBaseMask. It passes only when the first
        /// thing hit is the target's own game object; hitting anything else, or nothing, fails. A
        /// target without a collider logs an error and fails.
        /// </summary>
        static bool SimpleRayCast(IGameObject owner, IGameObject target, float searchRange)
        {
            if (target.Collider == null)
            {
                Debug.LogError("Target for aiming doesn't have collider!");
                return false;
            }

            var direction = (target.Collider.bounds.center - owner.Collider.bounds.center).normalized;
            RaycastHit hitInfo = new RaycastHit();
            if(Physics.Raycast(owner.Collider.bounds.center, direction, out hitInfo, searchRange, SharedSingletons.ConfigsContainer.RaycastHelperConfig.FireBaseMask))
            {
                return hitInfo.transform.gameObject.Equals(target.gameObject);
            }

            return false;
        }
    }
}
