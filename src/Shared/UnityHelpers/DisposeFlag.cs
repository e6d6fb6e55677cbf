/*
 * A disposable whose only effect is recording, in IsDisposed, that Dispose was called.
 */
using System;

namespace Shared.UnityHelpers
{
    public class DisposeFlag : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public DisposeFlag()
        {
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
