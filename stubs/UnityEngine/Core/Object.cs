// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, ScriptableObject): the object model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        private static int nextId = 1;
        internal int instanceId;
        internal bool destroyed;
        internal bool destroyQueued;

        public Object()
        {
            instanceId = nextId++;
        }

        public virtual string name { get; set; } = string.Empty;

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            // For an argument that is not an Object the cast gives null, so a destroyed object
            // here equals any such argument, while Unity's Equals returns false whenever the
            // argument is not an Object.
            return this == other as Object;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            FrameLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            FrameLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c)
            {
                go = c.gameObject;
            }
            if ((object)go != null)
            {
                // For an object that has a parent this marks its root and moves that whole tree to
                // the kept scene, unlike Unity, which only logs a warning that DontDestroyOnLoad
                // works for root GameObjects or components on them and keeps nothing.
                Transform root = go.transform.root;
                root.gameObject.dontDestroyOnLoad = true;
                root.gameObject.SetSceneRecursive(FrameLoop.DontDestroyScene);
            }
        }

        internal virtual void OnDestroyInternal()
        {
            destroyed = true;
        }

        internal virtual Object CloneObject(Transform parent)
        {
            Object copy = (Object)MemberwiseClone();
            copy.SetNewId();
            SerializedCopy.CopyFields(this, copy, null);
            return copy;
        }

        internal void SetNewId()
        {
            instanceId = nextId++;
            destroyed = false;
            destroyQueued = false;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, true);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Instantiate(original, parent, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Object copy = original.CloneObject(parent);
            copy.name = original.name + "(Clone)";
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if ((object)go != null)
            {
                if ((object)parent != null && instantiateInWorldSpace)
                {
                    Transform source = original is GameObject og ? og.transform : ((Component)original).transform;
                    go.transform.position = source.position;
                    go.transform.rotation = source.rotation;
                }
                if (!ReferenceEquals(copy, go))
                {
                    go.name = go.name.EndsWith("(Clone)") ? go.name : go.name + "(Clone)";
                }
                FrameLoop.Activate(go);
            }
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            Object copy = Instantiate(original, parent, true);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if ((object)go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in FrameLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                    {
                        found.Add(c);
                    }
                }
            }
            foreach (ScriptableObject so in FrameLoop.ScriptableObjects())
            {
                if (type.IsInstanceOfType(so))
                {
                    found.Add(so);
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>An object in a scene that holds components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroyOnLoad;
        internal bool isAsset;
        internal bool awakened;
        private bool active = true;
        private Scene sceneValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneValue = FrameLoop.ActiveSceneForNew();
            AddComponentInternal(typeof(Transform), false);
            FrameLoop.Register(this);
            awakened = true;
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        private GameObject(bool clone)
        {
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is stored here, unlike Unity, whose setter throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is stored here, unlike Unity, which logs an error and keeps the old layer when
        /// the value is outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public Scene scene
        {
            get { return sceneValue; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform p = transform.parent;
                return (object)p == null || p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string value)
        {
            // A plain string comparison: a tag that is not defined just gives false here, while
            // Unity also logs an error that the tag is not defined.
            return tag == value;
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            active = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                FrameLoop.HierarchyActiveChanged(this, isActive);
            }
        }

        internal void SetSceneRecursive(Scene s)
        {
            sceneValue = s;
            foreach (Transform child in transform.children)
            {
                child.gameObject.SetSceneRecursive(s);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponentInternal(componentType, true);
        }

        private Component AddComponentInternal(Type componentType, bool runMessages)
        {
            if (componentType == typeof(Transform) && components.Count > 0)
            {
                return transform;
            }
            // Only RequireComponent is read here; other component attributes such as
            // DisallowMultipleComponent are not checked, so a second component of such a type is
            // added, where Unity refuses it and returns null.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponentInternal(t, runMessages);
                    }
                }
            }
            Component c;
            if (componentType == typeof(RectTransform) && components.Count > 0 && !(components[0] is RectTransform))
            {
                RectTransform rt = new RectTransform();
                rt.CopyFrom((Transform)components[0]);
                rt.gameObjectValue = this;
                components[0] = rt;
                return rt;
            }
            c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectValue = this;
            components.Add(c);
            if (runMessages && awakened)
            {
                FrameLoop.ComponentAdded(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        /// <summary>
        /// As the engine: the object it is called on is searched whether active or not; without
        /// includeInactive, children that are not active in the hierarchy are skipped.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>(GetComponents(type));
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
            return found.ToArray();
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentsInParent(type, false).FirstOrDefault();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            for (Transform t = transform; (object)t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents(type));
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    received |= FrameLoop.CallMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in FrameLoop.AllGameObjects().Where(g => (object)g.transform.parent == null && g.activeInHierarchy))
                {
                    if (root.name == parts[0])
                    {
                        Transform t = root.transform.Find(parts[1]);
                        if ((object)t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                }
                return null;
            }
            return FrameLoop.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal override Object CloneObject(Transform parent)
        {
            return CloneTree(parent, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
        }

        internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(true);
            copy.name = name;
            copy.tag = tag;
            copy.layer = layer;
            copy.active = active;
            copy.awakened = true;
            copy.sceneValue = FrameLoop.ActiveSceneForNew();
            map[this] = copy;
            foreach (Component c in components)
            {
                Component cc = (Component)c.ShallowCopy();
                cc.gameObjectValue = copy;
                map[c] = cc;
                copy.components.Add(cc);
            }
            Transform tr = copy.transform;
            tr.children = new List<Transform>();
            tr.parentValue = null;
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.CloneTree(null, map);
                childCopy.transform.parentValue = tr;
                tr.children.Add(childCopy.transform);
            }
            if (ReferenceEquals(map.Keys.First(), this))
            {
                // The copied components get their own serialized values; references into the original point at the copies.
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Value is Component comp && !(comp is Transform))
                    {
                        SerializedCopy.CopyFields(pair.Key, comp, map);
                    }
                }
                if ((object)parent != null)
                {
                    tr.parentValue = parent;
                    parent.children.Add(tr);
                    copy.SetSceneRecursive(parent.gameObject.scene);
                }
                foreach (object o in map.Values)
                {
                    if (o is GameObject g)
                    {
                        FrameLoop.Register(g);
                    }
                }
            }
            return copy;
        }
    }

    /// <summary>Options for SendMessage.</summary>
    public enum SendMessageOptions
    {
        /// <summary>
        /// Only RequireReceiver exists in this stub, so callers cannot pass DontRequireReceiver,
        /// which in Unity stops SendMessage from logging an error when no component has the method.
        /// </summary>
        RequireReceiver,
    }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue?.transform; }
        }

        public override string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set
            {
                if ((object)gameObjectValue != null)
                {
                    gameObjectValue.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal object ShallowCopy()
        {
            Component c = (Component)MemberwiseClone();
            c.SetNewId();
            c.OnCloned();
            c.ResetUnserializedFields();
            return c;
        }

        /// <summary>
        /// The engine copies serialized fields only: the project's fields that it does not
        /// serialize (readonly, NonSerialized, private without SerializeField) get a new instance's values.
        /// </summary>
        private void ResetUnserializedFields()
        {
            Type type = GetType();
            object fresh = null;
            for (Type t = type; t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        fresh = fresh ?? Activator.CreateInstance(type, true);
                        f.SetValue(this, f.GetValue(fresh));
                    }
                }
            }
        }

        internal virtual void OnCloned()
        {
        }

        internal override Object CloneObject(Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = gameObject.CloneTree(parent, map);
            return (Component)map[this];
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (!destroyed && (object)gameObject != null && gameObject.activeInHierarchy)
                {
                    FrameLoop.EnabledChanged(this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return !destroyed && enabledValue && (object)gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>An asset object made by CreateInstance.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            FrameLoop.RegisterScriptable(so);
            return so;
        }

        private static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        internal override Object CloneObject(Transform parent)
        {
            Object copy = base.CloneObject(parent);
            FrameLoop.RegisterScriptable((ScriptableObject)copy);
            return copy;
        }
    }
}
