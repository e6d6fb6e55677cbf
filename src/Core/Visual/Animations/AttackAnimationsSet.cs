using System;
using UnityEngine;

namespace Core.Visual.Animations
{
    /// <summary>
    /// Attack clips of one gun kind: the attack standing and in move, the attack poses and how the
    /// attack layer mixes with the body animation.
    /// </summary>
    [Serializable]
    public class AttackAnimationsSet
    {
        public SimpleAnimationsSet AttackSet;

        public SimpleAnimationsSet InMoveAttackSet;

        public AnimationClip PoseClip;

        /// <summary>
        /// The up and down poses fall back to PoseClip when not set.
        /// </summary>
        public AnimationClip PoseUpClip;

        public AnimationClip PoseDownClip;

        public AttackAnimationMixType AnimationMixType;

        public bool HasStart => AttackSet.HasStart || InMoveAttackSet.HasStart;

        public bool HasLoop => AttackSet.HasLoop || InMoveAttackSet.HasLoop;

        public bool HasEnd => AttackSet.HasEnd || InMoveAttackSet.HasEnd;

        public bool HasPose => PoseClip != null;

        /// <summary>
        /// Each caller needs its own state so cycling through start clips in one does not advance
        /// another.
        /// </summary>
        public AttackAnimationsSetState GetNewState()
        {
            return new AttackAnimationsSetState(this);
        }

        /// <summary>
        /// Which start clips of the set come next, standing and in move.
        /// </summary>
        public class AttackAnimationsSetState
        {
            /// <summary>
            /// State of an empty set, used until a gun's set is known.
            /// </summary>
            public static readonly AttackAnimationsSetState Loop = new AttackAnimationsSetState(new AttackAnimationsSet());

            public AttackAnimationsSetState(AttackAnimationsSet set)
            {
                Set = set;
                AttackSetState = set.AttackSet.GetNewState();
                InMoveAttackSetState = set.InMoveAttackSet.GetNewState();
            }

            public AttackAnimationsSet Set { get; }

            public SimpleAnimationsSet.SimpleAnimationsSetState AttackSetState { get; }

            public SimpleAnimationsSet.SimpleAnimationsSetState InMoveAttackSetState { get; }
        }
    }
}
