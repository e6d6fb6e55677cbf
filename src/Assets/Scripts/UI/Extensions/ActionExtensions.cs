/*
 * Extension helpers that call Action delegates of zero to four arguments only when they are
 * non-null, and that check whether a handler is already subscribed to an Action<T1>.
 */
using System;

namespace Assets.Scripts.UI.Extensions
{
    public static class ActionExtensions
    {
        public static void SafeInvoke(this Action action)
        {
            // The delegate arrives as a parameter, so the null check and the call use the same
            // reference.
            if (action != null)
                action();
        }

        public static void SafeInvoke<T1>(this Action<T1> action, T1 arg)
        {
            if (action != null)
                action(arg);
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg, T2 arg2)
        {
            if (action != null)
                action(arg, arg2);
        }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg, T2 arg2, T3 arg3)
        {
            if (action != null)
                action(arg, arg2, arg3);
        }

        public static void SafeInvoke<T1, T2, T3, T4>(this Action<T1, T2, T3, T4> action, T1 arg, T2 arg2, T3 arg3, T4 arg4)
        {
            if (action != null)
                action(arg, arg2, arg3, arg4);
        }

        /// <summary>
        /// Delegate equality compares both method and target, so an entry matches only if it wraps
        /// the same method on the same object. A null action returns false.
        /// </summary>
        public static bool IsEventHandlerRegistered<T1>(this Action<T1> action, Delegate prospectiveHandler)
        {
            if (action != null)
                foreach (var @delegate in action.GetInvocationList())
                    if (@delegate == prospectiveHandler)
                        return true;

            return false;
        }
    }
}
