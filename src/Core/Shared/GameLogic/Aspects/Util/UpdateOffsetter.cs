/*
 * Base for time-driven motions. A subclass supplies InterpolateTo; the base turns elapsed time
 * into a fraction of DelayTime and adds that offset to the optional start point. The first Update
 * runs Reset, and PreUpdate and PostUpdate let subclasses act around each step.
 * UpdateOffsetterStatic lets offsetters that share a positive key take the start point and time
 * range recorded by the first one, so they resume at the same point in the motion; ended keys are
 * swept at most every 10 s. Comparing with a bool through == or != tests that the offsetter exists
 * and is active.
 */
using System;
using System.Collections.Generic;
using Core.Shared;
using Core.Shared.GameLogic.Aspects;
using Shared.UnityHelpers;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.Shared.GameLogic.Aspects.Util
{
    public abstract partial class UpdateOffsetter
    {
        public Vector3? PointStart;
        private Vector3 prevValue;

        #region fields

        /// <summary>
        /// Duration in seconds that elapsed time is divided by.
        /// </summary>
        public float DelayTime;
        protected float proccessedTime;
        private bool inited;

        #endregion

        #region properties

        public bool DebugMode { get; set; }

        public bool Endless { get; private set; }

        /// <summary>
        /// Example: DelayTime 2 with 0.5 s elapsed gives 0.25; negative time clamps to 0 and
        /// anything past DelayTime to 1.
        /// </summary>
        public float Proccess => Mathf.Clamp01(proccessedTime / DelayTime);

        public virtual Vector3 BeginPoint => PointStart ?? Vector3.zero;

        public virtual Vector3 EndPoint => (PointStart ?? Vector3.zero) + InterpolateTo(1);

        /// <summary>
        /// True for an existing offsetter, so a missing one reads as false.
        /// </summary>
        public static implicit operator bool(UpdateOffsetter offsetter)
        {
            return offsetter != null;
        }

        /// <summary>
        /// Offset from the start point at the given part (0 to 1) of the way.
        /// </summary>
        protected abstract Vector3 InterpolateTo(float proccess);

        #endregion

        #region update

        public Vector3 Update()
        {
            return Update(Time.deltaTime);
        }

        public Vector3 Update(float deltaTime)
        {
            // Lazy first-use reset: elapsed time starts at zero and prevValue at the start point.
            if (!inited)
            {
                Reset();
            }

            PreUpdate();
            // Elapsed time accumulates, and SetTime recomputes the whole position from it rather
            // than adding a step.
            return SetTime(proccessedTime + deltaTime);
        }

        public virtual void SetStartPoint(Vector3 point)
        {
            PointStart = point;
        }

        public Vector3 SetTime(float time)
        {
            // Time may be negative, as SetStartingInfo sets for a range not yet started; Proccess
            // then clamps to 0 and the position stays at the start.
            proccessedTime = time;
            if (proccessedTime < -0.5f)
            {
                Debug.Log($"!!!!!!!!!  proccessedTime = {proccessedTime} ");
            }

            var offset = InterpolateTo(Proccess);
            // Without a start point the offset is returned on its own, relative to zero.
            return PostUpdate(PointStart.HasValue ? PointStart.Value + offset : offset);
        }

        /// <summary>
        /// prevValue changes only here, so a delta spans any Update or SetTime calls made since the
        /// last UpdateDelta; the first one after Reset is measured from the start point.
        /// </summary>
        public Vector3 UpdateDelta(float deltaTime)
        {
            var value = Update(deltaTime);
            var delta = value - prevValue;
            prevValue = value;
            return delta;
        }

        protected virtual void PreUpdate()
        {
        }

        protected virtual Vector3 PostUpdate(Vector3 value)
        {
            return value;
        }

        #endregion

        #region state

        /// <summary>
        /// Endless keeps it active after the time is up, while Proccess stays clamped at 1.
        /// </summary>
        public virtual bool IsActive()
        {
            return Endless || !IsFinish();
        }

        public virtual void Reset()
        {
            inited = true;
            proccessedTime = 0;
            // Lets UpdateDelta measure its first delta from the start point.
            prevValue = PointStart ?? Vector3.zero;
        }

        /// <summary>
        /// DelayTime 0 counts as finished at once.
        /// </summary>
        public bool IsFinish()
        {
            return proccessedTime >= DelayTime;
        }

        public void SetEndless(bool value = true)
        {
            Endless = value;
        }

        #endregion

        #region operators

        /// <summary>
        /// Non-null and active, the same test that == true uses.
        /// </summary>
        public static bool operator true(UpdateOffsetter offsetter)
        {
            return (object) offsetter != null && offsetter.IsActive();
        }

        public static bool operator false(UpdateOffsetter offsetter)
        {
            return (object) offsetter == null || !offsetter.IsActive();
        }

        /// <summary>
        /// A null offsetter equals false and never true.
        /// </summary>
        public static bool operator ==(UpdateOffsetter offsetter, bool value)
        {
            return ((object) offsetter != null && offsetter.IsActive()) == value;
        }

        public static bool operator !=(UpdateOffsetter offsetter, bool value)
        {
            return !(offsetter == value);
        }

        #endregion
    }

    [Serializable]
    public partial class InfoOffsetterStarting
    {
        public Vector3 PointStart;

        public SynhTimeRange TimeRange;
    }

    public static class UpdateOffsetterStatic
    {
        private const float MARKS_CLEAR_TIMEOUT = 10;

        #region static fields

        /// <summary>
        /// Shared by every offsetter and keyed by mark; Reset, called from SynhStatic.InitBaseTime,
        /// empties it.
        /// </summary>
        private static readonly Dictionary<int, InfoOffsetterStarting> marksLocalBuffer =
            new Dictionary<int, InfoOffsetterStarting>();

        /// <summary>
        /// Created on the first mark; the sweep runs at most once per 10 s after that.
        /// </summary>
        private static UpdateTimeout marksLocalClearTimeout = null;

        #endregion

        public static void Reset()
        {
            marksLocalBuffer.Clear();
        }

        #region statics

        /// <summary>
        /// Keys of 0 or below skip the buffer. The first offsetter with a key records its state,
        /// and later ones with that key are put onto the recorded start point and time.
        /// </summary>
        public static T MarkIndex<T>(this T updater, int key) where T : UpdateOffsetter
        {
            if (key > 0)
            {
                if (marksLocalBuffer.ContainsKey(key))
                {
                    SetStartingInfo(updater, marksLocalBuffer[key]);
                }
                else
                {
                    var info = GetStartingInfo(updater);
                    marksLocalBuffer[key] = info;
                }

                ClearMarksBuffer();
            }

            return updater;
        }

        #endregion

        #region starting info

        public static InfoOffsetterStarting GetStartingInfo<T>(this T updater) where T : UpdateOffsetter
        {
            // Back-dates the range start by the elapsed share; e.g. DelayTime 4 at Proccess 0.25
            // gives a range that began 1 s ago and ends 3 s from now.
            return new InfoOffsetterStarting
            {
                PointStart = updater.BeginPoint,
                TimeRange = SynhTimeRange.FromType(-updater.Proccess * updater.DelayTime, updater.DelayTime)
            };
        }

        public static void SetStartingInfo<T>(this T updater, InfoOffsetterStarting info) where T : UpdateOffsetter
        {
            // Reset comes first so the lazy reset in Update cannot later wipe the restored time.
            updater.Reset();
            // Delay is at least 0.1, so a recorded zero-length motion resumes with 0.1 s.
            updater.DelayTime = info.TimeRange.TimeRange.Delay;
            updater.SetStartPoint(info.PointStart);
            // Elapsed time is now minus the recorded start; e.g. a range that began 1 s ago gives
            // SetTime(1), and a start still ahead gives a negative time.
            updater.SetTime(-info.TimeRange.TimeRange.StartDelay);
        }

        private static void ClearMarksBuffer()
        {
            // The first call only creates the timer, so the first sweep comes with a mark made 10
            // s or more later.
            if (marksLocalClearTimeout == null)
            {
                marksLocalClearTimeout = new UpdateTimeout(MARKS_CLEAR_TIMEOUT);
            }
            else if (marksLocalClearTimeout.CheckAndReset())
            {
                // Keys are gathered first because a Dictionary cannot be changed while it is
                // enumerated.
                var oldMarks = new List<int>();

                foreach (var pair in marksLocalBuffer)
                {
                    // End() converts the end to CurrentTypeServer time before Delay compares it
                    // with now; a mark whose end has passed is removed.
                    if (pair.Value.TimeRange.End().Delay < 0)
                    {
                        oldMarks.Add(pair.Key);
                    }
                }

                foreach (var index in oldMarks)
                {
                    marksLocalBuffer.Remove(index);
                }
            }
        }

        #endregion

        #region debug

        public static T DebugDraw<T>(this T updater, Vector3 pt, Color color, float time = 2)
            where T : UpdateOffsetter
        {
            return updater;
        }

        public static Ray DebugDraw(this Ray ray, float distance = -1, Color? color = null, float time = 2)
        {
            return ray;
        }

        #endregion
    }
}
