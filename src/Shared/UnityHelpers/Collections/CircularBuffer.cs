/*
 * Keeps elements in an array used as a ring: start marks the oldest element and Count says how
 * many follow it, so logical index i lives at (start + i) modulo the array length. When the ring
 * is full, Add either doubles the array through Grow, which lays the elements out oldest-first, or
 * overwrites the oldest slot and moves start on.
 */
using System.Collections;
using System.Collections.Generic;

namespace UnityHelpers.Collections
{
    /// <summary>
    /// Buffer of a fixed size; when it is full a new element replaces the oldest one, unless the
    /// buffer is expandable, in which case it grows. Enumerates from the oldest element.
    /// </summary>
    public class CircularBuffer<T> : IEnumerable<T>
    {
        private T[] buffer;
        private int start;
        private readonly bool expandable;

        public CircularBuffer(int size, bool expandable)
        {
            // At least one slot, so the modulo in the indexer and in Add never divides by zero.
            buffer = new T[System.Math.Max(1, size)];
            this.expandable = expandable;
        }

        public int Count { get; private set; }

        public int Size => buffer.Length;

        /// <summary>
        /// Index 0 is the oldest element.
        /// </summary>
        public T this[int index]
        {
            get => buffer[(start + index) % buffer.Length];
            set => buffer[(start + index) % buffer.Length] = value;
        }

        public void Add(T element)
        {
            if (Count == buffer.Length)
            {
                if (expandable)
                {
                    Grow();
                }
                else
                {
                    // A fixed buffer that is full overwrites its oldest element and moves start
                    // past it, so Count stays at the size. With size 3 holding a, b, c and start
                    // 0, adding d gives d, b, c with start 1, which reads as b, c, d.
                    buffer[start] = element;
                    start = (start + 1) % buffer.Length;
                    return;
                }
            }

            // This is the slot after the newest element. After Grow, start is 0, so it is index
            // Count of the doubled array.
            buffer[(start + Count) % buffer.Length] = element;
            Count++;
        }

        public bool Contains(T element)
        {
            for (int i = 0; i < Count; i++)
            {
                if (EqualityComparer<T>.Default.Equals(this[i], element))
                {
                    return true;
                }
            }

            return false;
        }

        public void Clear()
        {
            buffer = new T[buffer.Length];
            start = 0;
            Count = 0;
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Grow()
        {
            var grown = new T[buffer.Length * 2];
            for (int i = 0; i < Count; i++)
            {
                // Copies in logical order, so the oldest element lands at 0 and start can be
                // reset.
                grown[i] = this[i];
            }

            buffer = grown;
            start = 0;
        }
    }
}
