using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Scene object that persists across loads and runs coroutines for code that is not a
    /// MonoBehaviour. It registers itself as SharedSingletons.CoroutinesController in Awake.
    /// Singleton coroutines are kept by key: starting a key again stops the one running under it.
    /// </summary>
    public class CoroutinesController : MonoBehaviour
    {
        private readonly Dictionary<string, Coroutine> singletonCoroutines = new Dictionary<string, Coroutine>();
        private readonly HashSet<string> routineRunning = new HashSet<string>();

        [UsedImplicitly]
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            SharedSingletons.CoroutinesController = this;
        }

        public Coroutine StartSimpleCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        /// <summary>
        /// Runs the action once after the given delay in seconds (scaled time).
        /// </summary>
        public Coroutine StartSimpleTimeOffsetCoroutine(Action action, float timeOffset)
        {
            return StartCoroutine(TimeOffsetRoutine(action, timeOffset));
        }

        public Coroutine StartSimpleTimeOffsetCoroutine<T>(Action<T> action, float timeOffset, T argument)
        {
            return StartCoroutine(TimeOffsetRoutine(() => action(argument), timeOffset));
        }

        /// <summary>
        /// Runs the action on the next frame.
        /// </summary>
        public Coroutine WaitForYield(Action action)
        {
            return StartCoroutine(YieldRoutine(action));
        }

        public void StartSingletonCoroutine(string key, IEnumerator routine)
        {
            StartAndGetSingletonCoroutine(key, routine);
        }

        public Coroutine StartAndGetSingletonCoroutine(string key, IEnumerator routine)
        {
            StopSingletonCoroutine(key);

            Coroutine coroutine = StartCoroutine(SingletonRoutine(key, routine));
            // A routine that ended within StartCoroutine has already removed its key.
            if (coroutine != null && routineRunning.Contains(key))
            {
                singletonCoroutines[key] = coroutine;
            }

            return coroutine;
        }

        public void StopSingletonCoroutine(string key)
        {
            if (singletonCoroutines.TryGetValue(key, out Coroutine coroutine))
            {
                singletonCoroutines.Remove(key);
                routineRunning.Remove(key);
                if (coroutine != null)
                {
                    StopCoroutine(coroutine);
                }
            }
        }

        /// <summary>
        /// Starts the routine; disposing the result stops it.
        /// </summary>
        public IDisposable StartDisposableCoroutine(IEnumerator routine)
        {
            return new CoroutineDisposable(this, StartCoroutine(routine));
        }

        private IEnumerator SingletonRoutine(string key, IEnumerator routine)
        {
            routineRunning.Add(key);
            yield return routine;
            routineRunning.Remove(key);
            singletonCoroutines.Remove(key);
        }

        private static IEnumerator TimeOffsetRoutine(Action action, float timeOffset)
        {
            yield return new WaitForSeconds(timeOffset);
            action?.Invoke();
        }

        private static IEnumerator YieldRoutine(Action action)
        {
            yield return null;
            action?.Invoke();
        }

        private class CoroutineDisposable : IDisposable
        {
            private readonly CoroutinesController owner;
            private Coroutine coroutine;

            public CoroutineDisposable(CoroutinesController owner, Coroutine coroutine)
            {
                this.owner = owner;
                this.coroutine = coroutine;
            }

            public void Dispose()
            {
                if (coroutine == null || owner == null) return;

                owner.StopCoroutine(coroutine);
                coroutine = null;
            }
        }
    }
}
