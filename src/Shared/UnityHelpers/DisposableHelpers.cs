/*
 * Extension methods that bundle several IDisposable objects into one, whose Dispose tears them all
 * down.
 */
using System;

namespace Shared.UnityHelpers
{
    public static class DisposableHelpers
    {
        public static IDisposable Append(this IDisposable first, IDisposable second)
        {
            return Append(first, new[] { second });
        }
        
        /// <summary>
        /// The returned Dispose disposes first, then each list element in array order, skipping
        /// nulls, and repeats this on every call.
        /// </summary>
        public static IDisposable Append(this IDisposable first, IDisposable[] list)
        {
            return new SimpleDisposable(() =>
            {
                first?.Dispose();

                foreach (var element in list)
                {
                    element?.Dispose();
                }
            });
        }
    }
}
