using System;
using System.Reflection;
using UnityEngine;

namespace Game.Tests.Economy
{
    /// <summary>
    /// Scene wiring as a scene file holds it: child objects with a component, and serialized fields.
    /// </summary>
    internal static class Ui
    {
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        public static void Set(object target, string name, object value)
        {
            Field(target, name).SetValue(target, value);
        }

        public static object Get(object target, string name)
        {
            return Field(target, name).GetValue(target);
        }

        private static FieldInfo Field(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }
}
