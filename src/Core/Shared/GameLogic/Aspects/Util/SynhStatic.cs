/*
 * Process-wide clock synchronisation state: an averaged ping and a smoothed offset from Unity's
 * Network.time to a shared Timestamp. Measurements arrive through PutClientPingValue and
 * PutClientTimeOffsetValue, and each goes into a small CachedValue window whose mean is the
 * reported value. Once the offset window is full, a sample close enough to the mean marks the time
 * as synched and is not stored. After that, a sample outside the tighter tolerance drops all
 * offset state so averaging starts over. Update must run every frame to decay the offset
 * smoothing.
 */
using System;
using Shared.UnityHelpers;
using UnityEngine;
using UnityHelpers.Collections;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.Aspects.Util
{
    public static class SynhStatic
    {
        #region fields

        /// <summary>
        /// Allowed gap between a new offset sample and the current mean: the wider range applies
        /// until sync is reached, the tighter target afterwards.
        /// </summary>
        private const double AVAILABLE_OFFSET_RANGE = 1;
        private const double AVAILABLE_OFFSET_TARGET = 0.1f;

        private static bool timeIsSynched = false;

        #endregion

        #region properties

        public static bool TimeSynhronisedComplete { get; private set; } = false;
        public static double BaseTime { get; private set; } = 0;

        #region pingin time

        static SynhStatic()
        {
            timeIsSynched = false;
        }

        /// <summary>
        /// Plain mean of the last 5 ping samples, without smoothing.
        /// </summary>
        private static CachedValue pingInstantValues = new CachedValue(5, false);

        public static double Ping => pingInstantValues.Value;

        #endregion

        #region time offset

        /// <summary>
        /// Mean of the last 10 offset samples; smoothing lets a changed mean blend in over frames
        /// instead of jumping.
        /// </summary>
        private static CachedValue timeOffsetValues = new CachedValue(10, true);

        public static double TimeOffset => timeOffsetValues.Value;

        #endregion

        /// <summary>
        /// The shared clock, narrowed to float.
        /// </summary>
        public static float Timestamp => (float) (UnityEngine.Network.time + TimeOffset);

        /// <summary>
        /// Always false here, so every call that defaults its type to CurrentTypeServer treats
        /// times as client times.
        /// </summary>
        public static bool CurrentTypeServer
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Also clears the offsetter marks, whose time ranges were built from Timestamp.
        /// </summary>
        public static void InitBaseTime()
        {
            DropTimeSynhrosisation();
            UpdateOffsetterStatic.Reset();
        }

        public static void PutClientPingValue(double value)
        {
            pingInstantValues.Put(value);
        }

        /// <summary>
        /// Example: with a full window averaging 0.50 and no sync yet, 0.90 is within 1, so sync is
        /// declared and 0.90 is not stored. Once synched, 0.65 is more than 0.1 away, so all offset
        /// state is dropped and that sample is discarded too.
        /// </summary>
        public static void PutClientTimeOffsetValue(double value)
        {
            if (TimeSynhronisedComplete && timeOffsetValues.IsFilledFull)
            {
                if (Math.Abs(TimeOffset - value) < (timeIsSynched ? AVAILABLE_OFFSET_TARGET : AVAILABLE_OFFSET_RANGE))
                {
                    if (!timeIsSynched)
                    {
                        Debug.Log($"Time is synched offset: {timeOffsetValues.Value}");
                    }

                    timeIsSynched = true;
                    return;
                }
            }

            if (timeIsSynched)
            {
                Debug.Log("Update time...");
                DropTimeSynhrosisation();
                return;
            }

            // Reached only while not synched: every sample is stored before the window is full,
            // and after that only samples 1 or more away from the mean.
            timeOffsetValues.Put(value);
            if (!TimeSynhronisedComplete)
            {
                // From the first stored sample on, Update decays the smoothing and the tolerance
                // check above can apply.
                TimeSynhronisedComplete = true;
            }
        }

        private static void DropTimeSynhrosisation()
        {
            timeOffsetValues.Clear();
            timeIsSynched = false;
            TimeSynhronisedComplete = false;
        }

        /// <summary>
        /// Does nothing until at least one offset sample has been stored since the last drop.
        /// </summary>
        public static void Update()
        {
            if (!TimeSynhronisedComplete)
            {
                return;
            }

            timeOffsetValues.Update();
        }

        /// <summary>
        /// Fixed-size window of samples whose mean is the value. With soft set, a change of mean is
        /// first hidden by a correction that Update shrinks toward zero.
        /// </summary>
        private class CachedValue
        {
            private const float FLOATING_SPEED = 10;

            private bool isSofting;
            private int size;
            private CircularBuffer<double> buffer;
            private double lastValue;
            private float softing;

            public CachedValue(int sizeCache, bool soft = false)
            {
                size = sizeCache;
                isSofting = soft;
                buffer = new CircularBuffer<double>(size, false);
            }

            /// <summary>
            /// lastValue is the current mean; softing is the pending correction that holds Value at
            /// the previous mean right after a change.
            /// </summary>
            public double Value => lastValue + softing;
            public bool HasValue => buffer.Count > 0;
            public bool IsFilledFull => buffer.Count >= buffer.Size;

            public void Put(double value)
            {
                // An empty window means a fresh start, so any leftover correction is discarded.
                if (!HasValue)
                {
                    softing = 0;
                }

                buffer.Add(value);
                CacheCalc();
            }

            public void Clear()
            {
                buffer.Clear();
                // softing is kept here; the next Put on the empty window clears it.
                lastValue = 0;
            }

            private void CacheCalc()
            {
                if (HasValue)
                {
                    double sum = 0;
                    foreach (var value in buffer)
                    {
                        sum += value;
                    }

                    var average = sum / buffer.Count;

                    if (isSofting)
                    {
                        // Example: the mean moves from 0.30 to 0.25, so softing becomes 0.05 and
                        // Value stays 0.30, then slides to 0.25 as Update decays softing. On a
                        // first sample, lastValue is 0, so Value starts at 0 and drifts to the
                        // mean. A shift larger than 1 sets softing to 0 and shows the new mean at
                        // once.
                        softing = (float) (lastValue - average);
                        if (Mathf.Abs(softing) > 1)
                        {
                            softing = 0;
                        }
                    }

                    lastValue = average;
                }
            }

            public void Update()
            {
                if (!isSofting)
                {
                    return;
                }

                // Each call removes deltaTime times 10 of the remaining correction, about a sixth
                // per frame at 60 fps; a deltaTime of 0.1 or more clears it.
                softing = Mathf.Lerp(softing, 0, Time.deltaTime * FLOATING_SPEED);
            }
        }
    }
}
