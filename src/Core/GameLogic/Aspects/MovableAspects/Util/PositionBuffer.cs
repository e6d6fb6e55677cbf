/*
 * Keeps a short history of timestamped Vector3 samples and answers where the tracked point was, or
 * would be, at a given time. The lookups treat the entries as newest first: Get(0) has the largest
 * Time and each next index is older. GetTimePoint takes the shared SynhStatic.Timestamp, subtracts
 * TimeDelay and passes the result to GetInterpolatePoint. GetInterpolatePoint finds the
 * neighbouring pair of samples around that time, and InterpolateByType blends or steps between
 * them according to Type.
 */
using System;
using Core.Shared.GameLogic.Aspects.Util;
using UnityEngine;
using UnityHelpers.Collections;

namespace Core.GameLogic.Aspects.MovableAspects.Util
{
    public partial class PositionBuffer : HistoryBuffer<Vector3>
    {
        /// <summary>
        /// Only Interpolation keeps the 2.5 s extrapolation cap. Any other type sets MaxExtrapolate
        /// to 0, which switches the cap off; it does not switch extrapolation off.
        /// </summary>
        public PositionBuffer(float delay = 0f, InterType itype = InterType.Interpolation, int size = 10, float historyTime = 2f)
            : base(size, historyTime, false)
        {
            MaxExtrapolate = 2.5f;
            Type = itype;
            TimeDelay = delay;
            if (itype != InterType.Interpolation)
            {
                MaxExtrapolate = 0;
            }
        }

        public float TimeDelay { get; set; }
        public float MaxExtrapolate { get; set; }
        public InterType Type { get; set; }

        public bool GetTimePoint(ref Vector3 result)
        {
            var nonce = false;
            return GetTimePoint(SynhStatic.Timestamp, ref result, ref nonce);
        }

        public bool GetTimePoint(ref Vector3 result, ref bool extrapolate)
        {
            return GetTimePoint(SynhStatic.Timestamp, ref result, ref extrapolate);
        }

        /// <summary>
        /// Gives the average spacing of the newest pointsCount samples. For example, times 10.0,
        /// 9.9 and 9.8 give (10.0 - 9.8) / 2 = 0.1. With one sample or none, the default value is
        /// returned.
        /// </summary>
        public float GetMiddleTiming(int pointsCount = 3, float defaulValue = 0.1f)
        {
            if (Count <= 1)
            {
                return defaulValue;
            }

            var count = Mathf.Min(Count, pointsCount);

            var first = Get(0).Time;
            var last = Get(count - 1).Time;

            return (first - last) / (count - 1);
        }

        /// <summary>
        /// Subtracting TimeDelay moves the query back in time. For example, timestamp 10.0 with a
        /// delay of 0.1 looks up 9.9.
        /// </summary>
        public bool GetTimePoint(float timestamp, ref Vector3 result, ref bool extrapolate)
        {
            var t = timestamp - TimeDelay;
            return GetInterpolatePoint(t, ref result, ref extrapolate);
        }

        /// <summary>
        /// Computes a finite difference over 0.01 s ending at timestamp, with no TimeDelay applied.
        /// A 0.05 move across that step gives 5 units per second. Returns false if either point
        /// can't be found.
        /// </summary>
        public bool GetSpeedAtPoint(float timestamp, ref Vector3 result)
        {
            const float dp = 0.01f;
            Vector3 p0 = Vector3.zero;
            Vector3 p1 = Vector3.zero;
            bool extrpo = false;

            if (GetInterpolatePoint(timestamp, ref p1, ref extrpo)
                && GetInterpolatePoint(timestamp - dp, ref p0, ref extrpo))
            {
                result = (p1 - p0) / dp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns Vector3.zero when the speed can't be computed.
        /// </summary>
        public Vector3 GetSpeedAtPoint(float timestamp)
        {
            var result = Vector3.zero;
            GetSpeedAtPoint(timestamp, ref result);
            return result;
        }

        /// <summary>
        /// Returns false when there are fewer than two samples (except for the LastValue fallback)
        /// or when atTime is not after the oldest sample. The extrapolate flag is only ever set and
        /// never cleared, so callers must pass it in as false.
        /// </summary>
        public bool GetInterpolatePoint(float atTime, ref Vector3 result, ref bool extrapolate)
        {
            for (var i = 0; Count > i + 1; i++)
            {
                var p = Get(i);
                var p1 = Get(i + 1);

                // Past the newest sample, the two newest samples are projected forward. For
                // example, 0 at 9.9 and 1 at 10.0, queried at 10.05, give t = 1.5, which yields
                // 1.5 under Interpolation.
                if (i == 0 && atTime > p.Time)
                {
                    // A MaxExtrapolate of 0 or less skips this limit.
                    if (MaxExtrapolate > 0 && atTime - p.Time > MaxExtrapolate)
                    {
                        return false;
                    }

                    extrapolate = true;

                    return InterpolateByType(p1, p, atTime, out result);
                }

                // A query exactly at a sample's time matches the pair in which that sample is the
                // newer end, giving t = 1.
                if (p1.Time < atTime && atTime <= p.Time)
                {
                    return InterpolateByType(p1, p, atTime, out result);
                }
            }

            // This is reached with atTime past the newest sample only when there is a single
            // sample, because with two or more the first loop pass has already returned.
            if (Type == InterType.LastValue && Count > 0)
            {
                if (atTime > Get(0).Time)
                {
                    result = Get(0).Value;
                    extrapolate = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the same bracket search on a double time, without applying TimeDelay to the lookup.
        /// Returns the older sample's time and the newer sample's time plus TimeDelay. Past the
        /// newest sample, the window ends 0.5 s beyond it. Returns null when no pair brackets the
        /// time.
        /// </summary>
        public TimeRange GetRangeByTime(double atTime)
        {
            var time = atTime;

            for (var i = 0; Count > i + 1; i++)
            {
                var p = Get(i);
                var p1 = Get(i + 1);

                if (i == 0 && time > p.Time)
                {
                    return new TimeRange(p.Time, p.Time + 0.5f + TimeDelay, -1);
                }

                if (p1.Time < time && time <= p.Time)
                {
                    return new TimeRange(p1.Time, p.Time + TimeDelay, -1);
                }
            }

            return null;
        }

        private bool InterpolateByType(HistoryData<Vector3> pt_prev, HistoryData<Vector3> pt, double time, out Vector3 result)
        {
            // t is the fraction of the way from pt_prev to pt and exceeds 1 when extrapolating.
            // The divisor is held at least at INTERPOLATE_MIN_TIME_RANGE for samples with
            // near-equal times.
            var t = (float) ((time - pt_prev.Time)/Math.Max(pt.Time - pt_prev.Time, INTERPOLATE_MIN_TIME_RANGE));
            if (Type == InterType.LastValue)
            {
                // LastValue steps: it returns the older value until t reaches 1, then the newer
                // one.
                result = t < 1 ? pt_prev.Value : pt.Value;
            }
            else
            {
                result = Vector3.LerpUnclamped(pt_prev.Value, pt.Value, t);
            }
            return true;
        }
    }
}
