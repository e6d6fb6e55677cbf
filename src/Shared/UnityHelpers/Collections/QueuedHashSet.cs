/*
 * Keeps a set in items. While any walk is open, adds and removes go into an ordered list of
 * element/flag pairs instead, so the HashSet being walked is never modified. GetEnumerator raises
 * enumerationDepth and lowers it in a finally block. When the depth returns to zero,
 * OnEndEnumerator replays the list onto items in order and empties it. Contains and Count look
 * through the pending list, so callers see the set as it will be after the walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Shared.UnityHelpers.Collections
{
    /// <summary>
    /// Hash set that may be changed while it is being walked: adds and removes made during a walk
    /// are queued and applied when the last walk ends, and elements removed meanwhile are skipped.
    /// </summary>
    public class QueuedHashSet<T> : IQueuedCollection<T>, IEnumerable<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();
        private readonly List<KeyValuePair<T, bool>> queue = new List<KeyValuePair<T, bool>>();
        /// <summary>
        /// Counts nested walks; changes are queued whenever it is above zero.
        /// </summary>
        private int enumerationDepth;

        private bool IsEnumerating => enumerationDepth > 0;

        public int Count
        {
            get
            {
                if (queue.Count == 0)
                {
                    return items.Count;
                }

                // Pending changes are applied to a copy, so items stays untouched during a walk.
                // For example, 3 items with one queued removal report 2.
                var result = new HashSet<T>(items);
                ApplyQueue(result);
                return result.Count;
            }
        }

        public bool Add(T element)
        {
            if (!IsEnumerating)
            {
                return items.Add(element);
            }

            // Checks against the set as it will be, so adding an element twice during a walk
            // queues it once and returns false the second time.
            if (Contains(element))
            {
                return false;
            }

            queue.Add(new KeyValuePair<T, bool>(element, true));
            return true;
        }

        public bool Remove(T element)
        {
            if (!IsEnumerating)
            {
                return items.Remove(element);
            }

            if (!Contains(element))
            {
                return false;
            }

            queue.Add(new KeyValuePair<T, bool>(element, false));
            return true;
        }

        public bool Contains(T element)
        {
            // Scans from the newest entry, because the last queued change of an element decides
            // whether it will be present.
            for (int i = queue.Count - 1; i >= 0; i--)
            {
                if (EqualityComparer<T>.Default.Equals(queue[i].Key, element))
                {
                    return queue[i].Value;
                }
            }

            return items.Contains(element);
        }

        public void Clear()
        {
            if (!IsEnumerating)
            {
                items.Clear();
                queue.Clear();
                return;
            }

            // Queues a removal for each element currently in items.
            foreach (var element in items)
            {
                queue.Add(new KeyValuePair<T, bool>(element, false));
            }
        }

        /// <summary>
        /// True when a change of the element waits in the queue.
        /// </summary>
        public bool IsQuedElement(T element)
        {
            foreach (var operation in queue)
            {
                if (EqualityComparer<T>.Default.Equals(operation.Key, element))
                {
                    return true;
                }
            }

            return false;
        }

        public void OnStartEnumerator()
        {
            enumerationDepth++;
        }

        public void OnEndEnumerator()
        {
            enumerationDepth--;
            // Only the end of the outermost walk applies the queue. The clamp keeps an extra end
            // call from leaving the depth negative.
            if (enumerationDepth <= 0)
            {
                enumerationDepth = 0;
                ApplyQueue(items);
                queue.Clear();
            }
        }

        /// <summary>
        /// Calls the action for each element; the action may add or remove elements.
        /// </summary>
        public void SafeForEach(Action<T> action)
        {
            foreach (var element in this)
            {
                action(element);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            OnStartEnumerator();
            try
            {
                foreach (var element in items)
                {
                    // Skips items whose latest queued change is a removal. Elements added during
                    // the walk are not in items, so this walk does not yield them.
                    if (IsQuedElement(element) && !Contains(element))
                    {
                        continue;
                    }

                    yield return element;
                }
            }
            finally
            {
                // Also runs when the caller leaves the loop early or disposes the enumerator, so
                // the depth is always restored.
                OnEndEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void ApplyQueue(HashSet<T> target)
        {
            foreach (var operation in queue)
            {
                if (operation.Value)
                {
                    target.Add(operation.Key);
                }
                else
                {
                    target.Remove(operation.Key);
                }
            }
        }
    }
}
