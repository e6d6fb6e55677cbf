using System;
using System.IO;
using System.Reflection;
using GameServerStandIn;
using PlayFab.Internal;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Puts the engine stand-in and the outside services back to an empty world, with saved data in a
    /// fresh folder, before a test.
    /// </summary>
    public static class TestWorld
    {
        public static void Reset()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
            LocalGameServer.Stop();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Runs frames until the condition holds, as the back end answers on later frames (at most 100).
        /// </summary>
        public static void RunUntil(Func<bool> condition)
        {
            for (var frame = 0; frame < 100 && !condition(); frame++)
            {
                FrameLoop.RunFrame();
            }
        }

        /// <summary>
        /// A child object with a component, as a scene file holds it.
        /// </summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Sets a serialized field, as a scene file sets it.
        /// </summary>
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
