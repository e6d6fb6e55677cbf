/*
 * Lets code that isn't a MonoBehaviour run coroutines and delayed actions on one shared scene
 * object. The first instance to wake becomes the runner, and it is cleared only when that same
 * instance is destroyed. While no runner exists, the start methods do nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UI.UGUI
{
    public class CoroutinesHelper : MonoBehaviour
    {

        private static CoroutinesHelper instance;

        public static Coroutine StartCoroutine(IEnumerator coroutine)
        {
            // The cast reaches MonoBehaviour's instance StartCoroutine, which this static method
            // of the same name hides.
            return instance == null ? null : ((MonoBehaviour)instance).StartCoroutine(coroutine);
        }

        public static void StartActionAfterDelay(float delay, Action action)
        {
            if (instance != null)
            {
                ((MonoBehaviour)instance).StartCoroutine(CoroutineWithDelay(action, delay));
            }
        }

        /// <summary>
        /// Unlike the start methods, this one expects a live runner; it does not check for one.
        /// </summary>
        public static void StopCoroutine(Coroutine coroutine)
        {
            ((MonoBehaviour)instance).StopCoroutine(coroutine);
        }

        static IEnumerator CoroutineWithDelay(Action action, float delay)
        {
            // WaitForSeconds uses scaled time, so with a zero timeScale the action never fires.
            yield return new WaitForSeconds(delay);
            action?.Invoke();
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
