/*
 * Runs a given action on each Dispose call; when built without one, Dispose does nothing.
 */
using System;

namespace Shared.UnityHelpers
{
    public class SimpleDisposable : IDisposable
    {
        private readonly Action dispose;

        public SimpleDisposable() : this(null)
        {
        }
        
        public SimpleDisposable(Action onDispose)
        {
            dispose = onDispose;
        }

        public void Dispose()
        {
            dispose?.Invoke();
        }
    }
}
