/*
 * Map configured animation sets onto fixed placeholder clip names in a unit's animator controller.
 * Each call goes through ReplaceClip, which uses the configured clip, falls back to an alternative
 * when it is null, and with safely true skips the slot when both are null. Regular and in-move
 * attack sets fall back to each other, the pose up and down clips fall back to the base pose, and
 * SetNextAttack advances per-state start clip cycling. ReplaceMove2D defaults to safely true;
 * ReplaceAttack and ReplaceSpecial default to false, so their empty slots are written as null.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Visual.Animations
{
    public static class UnitBasicAnimatorExtensions
    {
        /// <summary>
        /// Must match clip names in the base controller; names it lacks are ignored by
        /// UnitBasicAnimator.AddLateReplaceClips.
        /// </summary>
        private const string ANIM_EMTY_IDLE = "Idle";
        private const string ANIM_EMTY_WALK_FORWARD = "Walk-Forward";
        private const string ANIM_EMTY_WALK_BACK = "Walk-Back";
        private const string ANIM_EMTY_WALK_RIGHT = "Walk-Right";
        private const string ANIM_EMTY_WALK_LEFT = "Walk-Left";
        private const string ANIM_EMPTY_ATACK_POSE = "AttackPose";
        private const string ANIM_EMPTY_ATACK_POSE_UP = "AttackPoseUp";
        private const string ANIM_EMPTY_ATACK_POSE_DOWN = "AttackPoseDown";
        private const string ANIM_EMPTY_ATACK_START = "Attack-Start";
        private const string ANIM_EMPTY_ATACK_START_IN_MOVE = "Attack-Start-InMove";
        private const string ANIM_EMPTY_ATACK_LOOP = "Attack-Loop";
        private const string ANIM_EMPTY_ATACK_LOOP_IN_MOVE = "Attack-Loop-InMove";
        private const string ANIM_EMPTY_ATACK_END = "Attack-End";
        private const string ANIM_EMPTY_ATACK_END_IN_MOVE = "Attack-End-InMove";
        private const string ANIM_EMPTY_SPECIAL_START = "Special-Start";
        private const string ANIM_EMPTY_SPECIAL_LOOP = "Special-Loop";
        private const string ANIM_EMPTY_SPECIAL_END = "Special-End";

        public static void ReplaceMove2D(this UnitBasicAnimator animator, AnimationMove2DAspectConfig.Move2DAnimationsSet gunsAnimations2DSet, bool overrideBasic = false, bool safely = true)
        {
            // An extension method can be called on a null reference, so this check works.
            if (animator == null)
                return;

            ReplaceClip(ANIM_EMTY_IDLE, animator, gunsAnimations2DSet.IdleClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_FORWARD, animator, gunsAnimations2DSet.ForwardClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_BACK, animator, gunsAnimations2DSet.BackClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_RIGHT, animator, gunsAnimations2DSet.RightClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_LEFT, animator, gunsAnimations2DSet.LeftClip, null, overrideBasic, safely);
        }

        public static void ReplaceAttack(this UnitBasicAnimator animator, AttackAnimationsSet attackAnimationsSet, bool overrideBasic = false, bool safely = false)
        {
            if (animator == null)
                return;
            var set = attackAnimationsSet.AttackSet;
            var inMoveSet = attackAnimationsSet.InMoveAttackSet;
            // GetStart without a state returns the main start clip, never the extra start clips.
            ReplaceClip(ANIM_EMPTY_ATACK_START, animator, set.GetStart(), inMoveSet.GetStart(), overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_LOOP, animator, set.GetLoop(), inMoveSet.GetLoop(), overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_END, animator, set.GetEnd(), inMoveSet.GetEnd(), overrideBasic, safely);
            // In-move slots mirror the regular ones with the fallback reversed, so either set
            // alone fills both.
            ReplaceClip(ANIM_EMPTY_ATACK_START_IN_MOVE, animator, inMoveSet.GetStart(), set.GetStart(), overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_LOOP_IN_MOVE, animator, inMoveSet.GetLoop(), set.GetLoop(), overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_END_IN_MOVE, animator, inMoveSet.GetEnd(), set.GetEnd(), overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_POSE, animator, attackAnimationsSet.PoseClip, null, overrideBasic, safely);
            // A missing up or down pose falls back to the base pose clip.
            ReplaceClip(ANIM_EMPTY_ATACK_POSE_UP, animator, attackAnimationsSet.PoseUpClip, attackAnimationsSet.PoseClip, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_POSE_DOWN, animator, attackAnimationsSet.PoseDownClip, attackAnimationsSet.PoseClip, overrideBasic, safely);
        }

        public static void ReplaceSpecial(this UnitBasicAnimator animator, SimpleAnimationsSet simpleAnimationsSet, bool overrideBasic = false, bool safely = false)
        {
            if (animator == null)
                return;

            // No alternatives here: with safely false an empty slot clears that special clip.
            ReplaceClip(ANIM_EMPTY_SPECIAL_START, animator, simpleAnimationsSet.GetStart(), null, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_SPECIAL_LOOP, animator, simpleAnimationsSet.GetLoop(), null, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_SPECIAL_END, animator, simpleAnimationsSet.GetEnd(), null, overrideBasic, safely);
        }

        /// <summary>
        /// Each call advances both states' start indices through GetStart and replaces only the two
        /// start slots; loop and end clips stay as set.
        /// </summary>
        public static void SetNextAttack(this UnitBasicAnimator animator, AttackAnimationsSet.AttackAnimationsSetState state)
        {
            if (animator == null || state == null)
                return;
            var clip = state.Set.AttackSet.GetStart(state.AttackSetState);
            var inMoveClip = state.Set.InMoveAttackSet.GetStart(state.InMoveAttackSetState);
            // Always safely and never overrideBasic, so cycling start clips never changes what
            // RestoreClip returns to.
            ReplaceClip(ANIM_EMPTY_ATACK_START, animator, clip, inMoveClip, false, true);
            ReplaceClip(ANIM_EMPTY_ATACK_START_IN_MOVE, animator, inMoveClip, clip, false, true);
        }

        private static void ReplaceClip(string originalClipName, UnitBasicAnimator animator, AnimationClip overrideClip, AnimationClip alternativeClip, bool overrideBasic, bool safely)
        {
            // Example: override null and alternative X gives X; both null with safely false passes
            // null, with safely true the call is skipped and the previous clip stays.
            var clip = overrideClip != null ? overrideClip : alternativeClip;
            if (!safely || clip != null) 
                animator.ReplaceClip(originalClipName, clip, overrideBasic);
        }
    }
}
