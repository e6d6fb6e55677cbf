// Stand-in for the Unity engine (UnityEngine.Resources): finds the placeholder files copied to <output>/Resources (prefabs name their components).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Loads assets from the Resources folder: a prefab file gives a GameObject with the components it names, a JSON
    /// file a ScriptableObject with its fields or an animator controller, another file a blank object of the asked type.</summary>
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

        /// <summary>A file named "x.prefab" gives a GameObject (see <see cref="FillPrefab"/>); other files an object of the type asked
        /// (a ScriptableObject from a .json file gets the file's fields; a RuntimeAnimatorController is read by its FromJson).</summary>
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
                return FrameLoop.LoadPrefab(file, name, go => FillPrefab(go, File.ReadAllText(file)));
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
                GameObject prefab = FrameLoop.LoadPrefab(file, name, go => FillPrefab(go, File.ReadAllText(file)));
                return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    
        /// <summary>
        /// Fills a prefab from its file ("x.prefab"), which names what the prefab holds, in JSON: the full class names of the
        /// components of its root and its children, each child the same way.
        /// <code>{ "components": [ "UnityEngine.UI.Image", "Some.Namespace.SomeView" ],
        ///   "children": [ { "name": "Label", "components": [ "UnityEngine.UI.Text" ], "children": [] } ] }</code>
        /// An empty file is a blank prefab. The prefab is an inactive asset whose scripts don't run; Instantiate makes the live copy.
        /// </summary>
        private static void FillPrefab(GameObject go, string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
            {
                FillObject(go, JObject.Parse(text));
            }
        }

        private static void FillObject(GameObject go, JObject data)
        {
            foreach (string className in data["components"]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
                if (type == null)
                {
                    Debug.LogError("Prefab " + go.name + ": no class " + className);
                    continue;
                }
                go.AddComponent(type);
            }
            foreach (JObject childData in data["children"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                GameObject child = new GameObject((string)childData["name"] ?? "GameObject");
                child.isAsset = true;
                child.transform.SetParent(go.transform, false);
                FillObject(child, childData);
            }
        }
    }
}
