namespace UnityHelpers.Collections
{
    /// <summary>
    /// One value of a history buffer with the time it belongs to.
    /// </summary>
    public class HistoryData<T>
    {
        public HistoryData(T value, float time)
        {
            Value = value;
            Time = time;
        }

        public T Value { get; }

        public float Time { get; }
    }
}
