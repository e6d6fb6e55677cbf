/*
 * A serializable TimeRange tagged as server or client time. It converts between the two by mapping
 * its start and end through SynhTimePoint, keeping the end at least 0.1 s after the start. The
 * From factories build ranges that start startDelay seconds after the current Timestamp and last
 * timeout seconds. Start and End return either bound as a SynhTimePoint in the requested type.
 */
using System;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Util
{
    [Serializable]
    public class SynhTimeRange
    {
        #region constants

        public const float MIN_TIME_RANGE = 0.1f;
        private const float ALLOWABLE_SERVER_MISS_TIME = 1.5f;

        #endregion

        #region fields

        [SerializeField] public TimeRange TimeRange;
        [SerializeField] public bool IsServer;

        #endregion

        private SynhTimeRange(TimeRange range, bool? server = null)
        {
            TimeRange = range;
            IsServer = server ?? SynhStatic.CurrentTypeServer;
        }

        /// <summary>
        /// Leaves TimeRange null and IsServer false until they are assigned.
        /// </summary>
        public SynhTimeRange()
        {
        }

        #region statics

        public static SynhTimeRange FromServer(TimeRange range)
        {
            return new SynhTimeRange(range, server: true);
        }

        /// <summary>
        /// With the default timeout of 0, End equals Start, though TimeRange.Delay still reports
        /// 0.1.
        /// </summary>
        public static SynhTimeRange FromServer(float startDelay, float timeout = 0)
        {
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout),
                server: true);
        }

        public static SynhTimeRange FromClient(float startDelay, float timeout = 0)
        {
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout),
                server: false);
        }

        public static SynhTimeRange FromType(float startDelay, float timeout = 0)
        {
            return new SynhTimeRange(new TimeRange(Timestamp + startDelay, Timestamp + startDelay + timeout));
        }

        #endregion

        public static float Timestamp => SynhStatic.Timestamp;

        #region time left

        /// <summary>
        /// Example: a client range ending at 110, read at Timestamp 100, maps to server 110.15, so
        /// this gives 110.15 - 100 + 1.5 = 11.65.
        /// </summary>
        public float TimeLeftToEndOnServer => ToServerTime().End - SynhStatic.Timestamp + ALLOWABLE_SERVER_MISS_TIME;

        #endregion

        #region sync

        public TimeRange ToClientTime()
        {
            if (IsServer)
            {
                var time1 = SynhTimePoint.Server(TimeRange.Start).ToClient().Time;
                // The now-clamp in ToClient can push both bounds to the same moment; e.g. server
                // 99.5 to 99.9 at Timestamp 100 becomes 100 to 100.1.
                var time2 = Math.Max(time1+MIN_TIME_RANGE, SynhTimePoint.Server(TimeRange.End).ToClient().Time);

                // The original Delay is passed as the reference length, so PressedFactor shows the
                // squeeze; e.g. 0.4 s becoming 0.1 s gives 0.25.
                return new TimeRange(time1, time2, TimeRange.Delay);
            }

            // Already client time: the same instance is returned, so Offset on this object also
            // moves what the caller holds.
            return TimeRange;
        }

        public TimeRange ToServerTime()
        {
            if (!IsServer)
            {
                var time1 = SynhTimePoint.Client(TimeRange.Start).ToServer().Time;
                var time2 = Math.Max(time1+MIN_TIME_RANGE, SynhTimePoint.Client(TimeRange.End).ToServer().Time);

                return new TimeRange(time1, time2, TimeRange.Delay);
            }

            return TimeRange;
        }

        public TimeRange ToType(bool? type = null)
        {
            return (type ?? SynhStatic.CurrentTypeServer) ? ToServerTime() : ToClientTime();
        }

        #endregion

        /// <summary>
        /// Shifts both bounds of the stored TimeRange in place and returns this for chaining.
        /// </summary>
        public SynhTimeRange Offset(float timeOffset)
        {
            TimeRange.Start += timeOffset;
            TimeRange.End += timeOffset;
            return this;
        }

        public SynhTimePoint Start(bool? type = null)
        {
            return new SynhTimePoint(TimeRange.Start, IsServer).ToType(type);
        }

        public SynhTimePoint End(bool? type = null)
        {
            return new SynhTimePoint(TimeRange.End, IsServer).ToType(type);
        }
    }
}
