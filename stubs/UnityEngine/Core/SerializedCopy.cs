// Stand-in for the Unity engine's serializer as Instantiate uses it: what a copy gets of the original's fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Copies an object's fields as Instantiate does. A serialized field (public or [SerializeField], not readonly or
    /// [NonSerialized]) gets its own copy of the value: plain [Serializable] classes and structs, arrays and lists are copied
    /// deep; a reference to an object inside the copied hierarchy points at its copy; an event gets a new event without
    /// the listeners added at run time. A field that is not serialized, or whose value the engine cannot serialize, has
    /// the value that a new object of the type starts with. The engine's own classes keep the rest of their state.
    /// </summary>
    internal static class SerializedCopy
    {
        private const int MaxDepth = 10;
        private static readonly object NotSerialized = new object();
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly HashSet<Type> Lifecycle = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject),
        };

        /// <summary>Sets the copy's fields from the original's; map takes originals to their copies.</summary>
        internal static void CopyFields(object original, object copy, Dictionary<object, object> map, int depth = 0)
        {
            object fresh = null;
            for (Type t = original.GetType(); t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (Lifecycle.Contains(t))
                {
                    continue;
                }
                bool engine = t.Assembly == Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(original);
                    object copied = engine || IsSerialized(f) ? CopyValue(value, f.FieldType, map, depth) : NotSerialized;
                    if (copied == NotSerialized && engine)
                    {
                        continue;
                    }
                    if (copied == NotSerialized)
                    {
                        fresh = fresh ?? NewObject(original.GetType());
                        copied = f.GetValue(fresh);
                    }
                    f.SetValue(copy, copied);
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        private static object NewObject(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map != null && map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string)
            {
                return value;
            }
            if (value is UnityEventBase)
            {
                return Activator.CreateInstance(t, true);
            }
            if (depth >= MaxDepth || declared == typeof(object) || declared.IsInterface)
            {
                return NotSerialized;
            }
            if (t.IsArray)
            {
                Type element = t.GetElementType();
                Array source = (Array)value;
                if (t.GetArrayRank() != 1 || element.IsPrimitive || element.IsEnum || element == typeof(string))
                {
                    return t.GetArrayRank() == 1 ? source.Clone() : NotSerialized;
                }
                Array array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object e = CopyValue(source.GetValue(i), element, map, depth + 1);
                    if (e == NotSerialized)
                    {
                        return NotSerialized;
                    }
                    array.SetValue(e, i);
                }
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    object e = CopyValue(item, element, map, depth + 1);
                    if (e == NotSerialized)
                    {
                        return NotSerialized;
                    }
                    list.Add(e);
                }
                return list;
            }
            if (t.IsValueType && t.Assembly == Engine)
            {
                return value;
            }
            if (!t.IsSerializable || (t.Namespace ?? string.Empty).StartsWith("System") || (t.IsValueType && t.IsGenericType))
            {
                return NotSerialized;
            }
            object copy = t.IsValueType ? RuntimeHelpers.GetUninitializedObject(t) : NewObject(t);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
