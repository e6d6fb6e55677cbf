using System.Collections.Generic;

namespace UnityHelpers.Collections
{
    /// <summary>
    /// Timed values, newest first: index 0 is the newest. Holds at most size values and drops those
    /// older than historyTime behind the newest one.
    /// </summary>
    public class HistoryBuffer<T>
    {
        private readonly List<HistoryData<T>> history = new List<HistoryData<T>>();
        private readonly int size;
        private readonly float historyTime;
        private readonly bool expandable;

        /// <summary>
        /// An expandable buffer keeps more than size values while they are within historyTime.
        /// </summary>
        public HistoryBuffer(int size, float historyTime, bool expandable)
        {
            this.size = System.Math.Max(1, size);
            this.historyTime = historyTime;
            this.expandable = expandable;
        }

        public int Count => history.Count;

        /// <summary>
        /// Seconds since the newest value was added; infinite when the buffer is empty.
        /// </summary>
        public float Recency => Count > 0 ? UnityEngine.Time.time - history[0].Time : float.PositiveInfinity;

        public HistoryData<T> this[int index] => history[index];

        public HistoryData<T> Get(int index)
        {
            return history[index];
        }

        /// <summary>
        /// Adds a value at the given time; a negative time stands for now. Values are kept
        /// sorted by time, newest first.
        /// </summary>
        public void Add(T value, float time)
        {
            if (time < 0)
            {
                time = UnityEngine.Time.time;
            }

            int index = 0;
            while (index < history.Count && history[index].Time > time)
            {
                index++;
            }

            history.Insert(index, new HistoryData<T>(value, time));
            Trim();
        }

        /// <summary>
        /// Adds up to count of the newest values of another buffer.
        /// </summary>
        public void Add(HistoryBuffer<T> other, int count)
        {
            if (other == null)
            {
                return;
            }

            for (int i = System.Math.Min(count, other.Count) - 1; i >= 0; i--)
            {
                var data = other.Get(i);
                Add(data.Value, data.Time);
            }
        }

        public void Clear()
        {
            history.Clear();
        }

        /// <summary>
        /// A copy of this buffer with each value converted to TValue; TInterpolate names the
        /// interpolation the copy stands for.
        /// </summary>
        public HistoryBuffer<TValue> CastTo<TInterpolate, TValue>()
        {
            var result = new HistoryBuffer<TValue>(size, historyTime, expandable);
            for (int i = history.Count - 1; i >= 0; i--)
            {
                result.Add((TValue)(object)history[i].Value, history[i].Time);
            }

            return result;
        }

        private void Trim()
        {
            if (history.Count == 0)
            {
                return;
            }

            float oldestAllowed = history[0].Time - historyTime;
            for (int i = history.Count - 1; i > 0; i--)
            {
                bool tooOld = historyTime > 0 && history[i].Time < oldestAllowed;
                bool tooMany = !expandable && history.Count > size;
                if (!tooOld && !tooMany)
                {
                    break;
                }

                history.RemoveAt(i);
            }
        }
    }
}
