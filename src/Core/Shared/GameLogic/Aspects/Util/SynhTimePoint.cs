/*
 * A serializable moment on the shared Timestamp clock, tagged as server or client time. Converting
 * shifts it by a fixed 0.15 s: server to client subtracts it, but not below now. Client to server
 * adds it to whichever is later, now or the moment. Delay gives the seconds until the moment, and
 * OnEvent runs an action at it through a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Util
{
    [Serializable]
    public class SynhTimePoint
    {
        #region fields

        private const float ALLOWABLE_RANGE_MULTIPLIER = 2.5f;
        private const float MIN_DALAY_MULTIPLIER = 2;

        public const float TimeClientServetDeley = 0.15f;
        /// <summary>
        /// 0.15 times 2, i.e. 0.3 s.
        /// </summary>
        public const float MinServerDelay = TimeClientServetDeley * MIN_DALAY_MULTIPLIER;
        public const float TimeClientServetDeleyAllowable = 1.5f;

        #endregion

        [SerializeField] public float Time;
        [SerializeField] public bool IsServerType;

        #region constructors

        /// <summary>
        /// A time of exactly 0 means now, so a point cannot be made for time 0 itself; a null type
        /// takes CurrentTypeServer.
        /// </summary>
        public SynhTimePoint(float time = 0, bool? isTypeServer = null)
        {
            if (time == 0)
            {
                time = SynhStatic.Timestamp;
            }

            Time = time;
            IsServerType = isTypeServer ?? SynhStatic.CurrentTypeServer;
        }

        #endregion

        #region methods

        public float Delay => Time - SynhStatic.Timestamp;

        #region sync

        public SynhTimePoint ToClient()
        {
            if (IsServerType)
            {
                // Example: at Timestamp 100, server time 100.1 gives max(100, 99.95) = 100, so a
                // server moment that would map into the past is clamped to now.
                var time = Math.Max(SynhStatic.Timestamp, Time - TimeClientServetDeley);
                return new SynhTimePoint(time, false);
            }

            // Already client time: a copy is returned so Offset on the result leaves this point
            // unchanged.
            return Clone();
        }

        public SynhTimePoint ToServer()
        {
            if (!IsServerType)
            {
                // Example: at Timestamp 100, client time 99 gives max(100.15, 99.15) = 100.15.
                var time = Math.Max(SynhStatic.Timestamp + TimeClientServetDeley, Time + TimeClientServetDeley);
                return new SynhTimePoint(time, true);
            }

            return Clone();
        }

        public SynhTimePoint ToType(bool? serverType = null)
        {
            return (serverType ?? SynhStatic.CurrentTypeServer) ? ToServer() : ToClient();
        }

        #endregion

        public SynhTimePoint Clone()
        {
            return new SynhTimePoint(Time, IsServerType);
        }

        /// <summary>
        /// Mutates this point and returns it for chaining; Clone first to keep the original.
        /// </summary>
        public SynhTimePoint Offset(float timeOffset)
        {
            Time += timeOffset;
            return this;
        }

        public IDisposable OnEvent(Action action)
        {
            return SharedSingletons.CoroutinesController.StartDisposableCoroutine(CallbackProccess(action));
        }

        public IEnumerator CallbackProccess(Action action)
        {
            // A point at or before now runs the action without a timed wait.
            if (Delay > 0)
            {
                yield return new WaitForSeconds(Delay);
            }

            action?.Invoke();
        }

        #region static

        public static SynhTimePoint Server(float time)
        {
            return new SynhTimePoint(time, true);
        }

        public static SynhTimePoint Client(float time)
        {
            return new SynhTimePoint(time, false);
        }

        public static SynhTimePoint CurrentType(float time)
        {
            return new SynhTimePoint(time, SynhStatic.CurrentTypeServer);
        }

        /// <summary>
        /// Example: ByDelay(2) at Timestamp 50 gives 52, typed by CurrentTypeServer.
        /// </summary>
        public static SynhTimePoint ByDelay(float timeDelay)
        {
            return new SynhTimePoint(SynhStatic.Timestamp + timeDelay);
        }

        /// <summary>
        /// Time 0 triggers the constructor's substitution of now.
        /// </summary>
        public static SynhTimePoint Now()
        {
            return new SynhTimePoint();
        }

        #endregion

        #endregion
    }
}
