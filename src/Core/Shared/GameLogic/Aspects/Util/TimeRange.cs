/*
 * A start and end on the shared Timestamp clock. Delay is never reported below 0.1 s, and a
 * remembered reference length shows how much a converted range was squeezed. TimeRangeCallback
 * turns a range into a coroutine: handlers are chained with OnStart, OnUpdate, OnFixedUpdate and
 * OnEnd. Start then waits for the range to begin, calls the per-frame or per-physics-step handler
 * until it ends, and finally calls the end handler.
 */
using System;
using System.Collections;
using Shared.UnityHelpers;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Util
{
    [Serializable]
    public class TimeRange
    {
        #region constants

        private const float MIN_DELAY = 0.1f;

        #endregion

        #region fields

        public float Start;
        public float End;

        /// <summary>
        /// Reference length, not serialized; the parameterless constructor leaves it at -1, so
        /// PressedFactor reads 1.
        /// </summary>
        [NonSerialized] private readonly float serverDelay = -1;

        #endregion

        #region constructors

        public TimeRange()
        {
        }

        public TimeRange(float start, float end, float serverDelay = -1)
        {
            Start = start;
            End = end;
            // Without a positive serverDelay the range's own Delay, which is at least 0.1, is
            // stored, giving PressedFactor 1.
            this.serverDelay = serverDelay > 0 ? serverDelay : Delay;
        }

        #endregion

        #region properties

        /// <summary>
        /// Current length over reference length; e.g. a 0.5 s range converted to 0.2 s gives 0.4.
        /// Later edits to Start or End change Delay but not serverDelay.
        /// </summary>
        public float PressedFactor => serverDelay > 0 ? Delay / serverDelay : 1;

        /// <summary>
        /// An empty or reversed range still counts as 0.1 s.
        /// </summary>
        public float Delay => Mathf.Max(End - Start, MIN_DELAY);

        /// <summary>
        /// Negative once the start has passed.
        /// </summary>
        public float StartDelay => Start - SynhStatic.Timestamp;

        public float EndDelay => End - SynhStatic.Timestamp;

        #endregion

        public TimeRangeCallback GetCallback()
        {
            return new TimeRangeCallback(this);
        }
    }

    public class TimeRangeCallback
    {
        #region fields

        private TimeRange range;
        private Action onStart;
        private Action<float> onUpdate;
        private Action<float> onFixedUpdate;
        private Action onEnd;

        #endregion

        public TimeRangeCallback(TimeRange range)
        {
            this.range = range;
        }

        #region subscriptions

        public TimeRangeCallback OnStart(Action action)
        {
            onStart += action;
            return this;
        }

        public TimeRangeCallback OnEnd(Action action)
        {
            onEnd += action;
            return this;
        }

        public TimeRangeCallback OnUpdate(Action<float> action)
        {
            onUpdate += action;
            return this;
        }

        public TimeRangeCallback OnFixedUpdate(Action<float> action)
        {
            onFixedUpdate += action;
            return this;
        }

        #endregion

        /// <summary>
        /// With both kinds of handler, two coroutines run. This one handles per-frame calls plus
        /// start and end, and a second callback holds only the fixed-update handler. Their handles
        /// are returned combined.
        /// </summary>
        public IDisposable Start()
        {
            if (onFixedUpdate != null)
            {
                if (onUpdate != null)
                {
                    var fixedProccess = new TimeRangeCallback(range).OnFixedUpdate(onFixedUpdate).Start();
                    return DisposableHelpers.Append(
                        SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessUpdate()),
                        fixedProccess);
                }

                // Fixed-update only: the start and end handlers run from the physics-step loop.
                return SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessFixedUpdate());
            }

            // No fixed handler: a per-frame loop, or just a timed wait if there is no update
            // handler either.
            return SharedSingletons.CoroutinesController.StartDisposableCoroutine(ProccessUpdate());
        }

        #region proccesses

        private IEnumerator ProccessUpdate()
        {
            // A start already past gives a zero or negative wait.
            yield return new WaitForSeconds(range.Start - SynhTimeRange.Timestamp);

            onStart?.Invoke();

            if (onUpdate != null)
            {
                // Compared with the live Timestamp each frame, so the handler receives Unity's
                // deltaTime for every frame until the end time passes.
                while (range.End > SynhTimeRange.Timestamp)
                {
                    onUpdate.Invoke(Time.deltaTime);
                    yield return null;
                }
            }
            else
            {
                // Without an update handler it waits Delay seconds (at least 0.1) from when the
                // start wait finished.
                yield return new WaitForSeconds(range.Delay);
            }

            onEnd?.Invoke();
        }

        private IEnumerator ProccessFixedUpdate()
        {
            yield return new WaitForSeconds(range.Start - SynhTimeRange.Timestamp);

            onStart?.Invoke();

            if (onFixedUpdate != null)
            {
                while (range.End > SynhTimeRange.Timestamp)
                {
                    onFixedUpdate.Invoke(Time.fixedDeltaTime);
                    // Resumes after each physics step and passes fixedDeltaTime.
                    yield return new WaitForFixedUpdate();
                }
            }
            else
            {
                yield return new WaitForSeconds(range.Delay);
            }

            onEnd?.Invoke();
        }

        #endregion
    }
}
