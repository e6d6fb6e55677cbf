/*
 * Extension ForEach overloads run a callback on every element of a sequence of aspects or of game
 * objects, in enumeration order.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public static class AspectsHelper
    {
        public static void ForEach<T>(this IEnumerable<T> group, Action<T> action) where T : IAspect
        {
            foreach (var element in @group)
            {
                // A null action still enumerates the whole group without effect; a null group
                // throws when foreach starts.
                action?.Invoke(element);
            }
        }
        
        public static void ForEach(this IEnumerable<IGameObject> group, Action<IGameObject> action)
        {
            foreach (var element in group)
            {
                action?.Invoke(element);
            }
        }
    }
}
