/*
 * Polls a value through the given getter and raises OnStateChanged only when the new value differs
 * from the last one by IEquatable equality. The constructor reads the first value and hands it to
 * the callback at once, so the subscriber starts in sync. After that the owner must call
 * CheckChanges itself to detect changes.
 */
using System;
using Assets.Scripts.UI.Extensions;

namespace Assets.Scripts.UI.Common
{
    public class ChangeWatcher<T> where T : IEquatable<T>
    {
        private readonly Func<T> getState;
        private T previousState;

        public ChangeWatcher(Func<T> getState, Action<T> callbackOnChange)
        {
            this.getState = getState;
            previousState = getState();
            OnStateChanged += callbackOnChange;
            callbackOnChange(previousState);
        }

        public event Action<T> OnStateChanged;

        public void CheckChanges()
        {
            T currentState = getState();

            // Equals is called on the previous value, so for a reference type T the getter must
            // not return null, or this throws.
            if (!previousState.Equals(currentState))
            {
                previousState = currentState;
                OnStateChanged.SafeInvoke(currentState);
            }
        }
    }
}
