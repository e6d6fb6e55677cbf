/*
 * Coroutine helpers that wait a number of seconds regardless of Time.timeScale, one using
 * realtimeSinceStartup and the other unscaledTime. Each yields once per frame until its end time
 * passes. The outer loop runs only once.
 */
using System.Collections;
using UnityEngine;

#region real time coroutines

 public static class CoroutineUtilities
  {

    public static IEnumerator WaitForRealTime(float delay)
    {
        while(true)
        {
            // The end time is fixed when iteration starts, not when the method is called. A zero
            // or negative delay finishes without yielding.
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while(Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }
    public static IEnumerator WaitForUnscaledTime(float delay)
    {
        while (true)
        {
            float pauseEndTime = Time.unscaledTime + delay;
            while (Time.unscaledTime < pauseEndTime)
            {
                yield return null;
            }

            break;
        }
    }
}
#endregion
