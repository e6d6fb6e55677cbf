/*
 * Returns the component of type T already on the GameObject, or adds one if there is none, so
 * repeated calls never stack duplicates.
 */
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public static class GameObjectExtensions
    {
        public static T GetOrAddComponent<T>(this GameObject forObject) where T : Component
        {
            // Unity's overloaded == also treats a destroyed GameObject as null, so a destroyed
            // object returns null instead of throwing.
            if (forObject == null)
            {
                return null;
            }

            var component = forObject.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
            return forObject.AddComponent<T>();
        }
    }
}
