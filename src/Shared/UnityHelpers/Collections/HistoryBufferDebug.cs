using UnityEngine;

namespace UnityHelpers.Collections
{
    /// <summary>
    /// Draws a position history in the scene view for debugging.
    /// </summary>
    public static class HistoryBufferDebug
    {
        /// <summary>
        /// Lines between consecutive samples, each lifted by upBase plus upDist per step back in
        /// the history; each line stays for delayMultiplier times the time between its samples.
        /// </summary>
        public static void DebugDrawV3(this HistoryBuffer<Vector3> history, float upBase, float upDist, Color color, float delayMultiplier)
        {
            for (int i = 0; i + 1 < history.Count; i++)
            {
                var newer = history.Get(i);
                var older = history.Get(i + 1);
                var from = older.Value + Vector3.up * (upBase + upDist * (i + 1));
                var to = newer.Value + Vector3.up * (upBase + upDist * i);
                Debug.DrawLine(from, to, color, Mathf.Max(0f, (newer.Time - older.Time) * delayMultiplier));
            }
        }
    }
}
