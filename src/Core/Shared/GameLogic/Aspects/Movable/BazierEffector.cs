/*
 * Serializable description of a Bezier move between two points over a synchronised time range.
 * ToOffsetter turns it into an UpdateBezierOffsetter that carries the offset, the start point,
 * optional start and end speeds and the range's delay. OnStart and OnEnd hook callbacks onto the
 * range's start and end events and return the same instance for chaining.
 */
using System;
using Core.Shared.GameLogic.Aspects.Util;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Movable
{
    [Serializable]
    public partial class BazierEffector
    {
        public Vector3 PointStart;
        public Vector3 PointEnd;
        public Vector3 SpeedStart;
        public Vector3 SpeedEnd;

        public SynhTimeRange TimeRange;
        public int Mark;
        public String AnimationSetKey;

        /// <summary>
        /// Zero speeds mean the offsetter is built without speed control.
        /// </summary>
        public BazierEffector()
        {
            this.SpeedStart = Vector3.zero;
            this.SpeedEnd = Vector3.zero;
        }

        /// <summary>
        /// replacedStartPoint lets the move begin from another position, such as the current one,
        /// while still ending at PointEnd; Offset is measured from that start.
        /// </summary>
        public UpdateOffsetter ToOffsetter(Vector3? replacedStartPoint = null)
        {
            var startPoint = replacedStartPoint != null
                ? replacedStartPoint.Value
                : this.PointStart;

            // Speeds are enabled only when at least one of them is non-zero, which the sum of
            // squared magnitudes tests.
            var offsetter = new UpdateBezierOffsetter(this)
            {
                DelayTime = this.TimeRange.ToType().Delay,
                Offset = this.PointEnd - startPoint,
                
                PointStart = startPoint,
                
                useSpeed = this.SpeedStart.sqrMagnitude + this.SpeedEnd.sqrMagnitude > 0,
                Speed0 = this.SpeedStart,
                Speed1 = this.SpeedEnd
            };

            return offsetter.MarkIndex(this.Mark);
        }

        public BazierEffector OnStart(Action action)
        {
            this.TimeRange.Start().OnEvent(action);
            return this;
        }

        public BazierEffector OnEnd(Action action)
        {
            this.TimeRange.End().OnEvent(action);
            return this;
        }
    }
}
