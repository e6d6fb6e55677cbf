// Stand-in for the Unity engine (UnityEngine.Resources): finds the placeholder files copied to <output>/Resources.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Loads assets from the Resources folder: a found file gives a blank object of the asked type.</summary>
    public static class Resources
    {
        private static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        /// <summary>A file named "x.prefab" gives a GameObject; other files a blank object of the type asked (a ScriptableObject
        /// from a .json file gets the file's fields).</summary>
        public static Object Load(string path)
        {
            string file = FindFile(path);
            if (file == null)
            {
                return null;
            }
            return Make(file, Path.GetExtension(file) == ".prefab" ? typeof(GameObject) : typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            return file == null ? null : Make(file, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>Loaded objects of the type, inactive ones included.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return FrameLoop.AllGameObjects().SelectMany(g => new Object[] { g }.Concat(g.components))
                .Concat(FrameLoop.ScriptableObjects())
                .Concat(FrameLoop.Prefabs())
                .Where(o => !o.destroyed && type.IsInstanceOfType(o))
                .Distinct()
                .ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        private static Object Make(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(GameObject))
            {
                return FrameLoop.LoadPrefab(file, name);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                if (Path.GetExtension(file) == ".json")
                {
                    // A settings asset shipped as JSON: its serialized fields.
                    JsonConvert.PopulateObject(File.ReadAllText(file), so);
                }
                return so;
            }
            if (typeof(RuntimeAnimatorController).IsAssignableFrom(type) && Path.GetExtension(file) == ".json")
            {
                RuntimeAnimatorController controller = RuntimeAnimatorController.FromJson(File.ReadAllText(file));
                controller.name = name;
                return controller;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = FrameLoop.LoadPrefab(file, name);
                return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }
}
