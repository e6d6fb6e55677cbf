// Stand-in for the Unity engine's player loop: the stand-in's own frame loop (not an engine API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames as the engine would. Public API:
    /// <list type="bullet">
    /// <item><c>static void RunFrame()</c>: one frame: time advances <see cref="FrameStep"/> (scaled by Time.timeScale for
    /// scaled time); FixedUpdate (as many as the fixed step asks), bodies moved by their velocity, and WaitForFixedUpdate; Start of components not yet
    /// started; Update; coroutines (null, WaitForSeconds, CustomYieldInstruction, AsyncOperation, nested IEnumerator); animators;
    /// pending scene loads; LateUpdate; WaitForEndOfFrame; then Destroy takes effect.</item>
    /// <item><c>static int Run(int frames)</c>: runs up to that many frames, stops early once Application.Quit is called;
    /// returns the frames run.</item>
    /// <item><c>static void Reset()</c>: destroys every object (OnDisable, OnDestroy) and drops every coroutine,
    /// scene and the time (for tests).</item>
    /// <item><c>static int FrameCount</c>, <c>static bool QuitRequested</c>, <c>static float FrameStep</c> (1/30 s).</item>
    /// <item><c>static event Action&lt;Scene, LoadSceneMode&gt; SceneActivated</c>: raised when a scene load takes effect,
    /// after old objects are dropped (Single) and the scene is made active, before SceneManager.sceneLoaded. The start
    /// program subscribes to it to create that scene's root objects (scene files are not loaded by this stand-in);
    /// objects created inside the handler belong to that scene.</item>
    /// </list>
    /// Messages (Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit,
    /// OnApplicationPause, OnApplicationFocus) are found by reflection, public or private, as the engine does; an
    /// exception in one is logged with Debug.LogException and the frame goes on.
    /// </summary>
    public static class FrameLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly HashSet<GameObject> objectSet = new HashSet<GameObject>();
        private static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static float fixedAccumulator;

        /// <summary>The frame step in seconds.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Raised when a loaded scene becomes active, before SceneManager.sceneLoaded.</summary>
        public static event Action<Scene, LoadSceneMode> SceneActivated;

        /// <summary>Raised at the start of each frame, after time advances: outside services answer here.</summary>
        public static event Action FrameStarted;

        public static int FrameCount { get; private set; }

        public static bool QuitRequested { get; internal set; }

        internal static Scene DontDestroyScene
        {
            get { return SceneManager.DontDestroyScene; }
        }

        /// <summary>Runs up to the given number of frames; stops early at Application.Quit.</summary>
        public static int Run(int frames)
        {
            int run = 0;
            while (run < frames && !QuitRequested)
            {
                RunFrame();
                run++;
            }
            return run;
        }

        /// <summary>Destroys all objects and drops all state.</summary>
        public static void Reset()
        {
            // The objects of the run end as at the engine's shutdown: OnDisable and OnDestroy, then they equal null.
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.transform.parentValue == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in scriptables.ToArray())
            {
                DestroyNow(so);
            }
            objects.Clear();
            objectSet.Clear();
            prefabs.Clear();
            scriptables.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            timedDestroys.Clear();
            fixedAccumulator = 0f;
            FrameCount = 0;
            QuitRequested = false;
            Time.ResetInternal();
            SceneManager.ResetInternal();
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            FrameCount++;
            Time.frameCount = FrameCount;
            Time.Advance(FrameStep);
            FrameStarted?.Invoke();
            CallStarts();
            fixedAccumulator += FrameStep * Time.timeScale;
            // Unity limits the fixed steps of one frame with Time.maximumDeltaTime, but this loop
            // has no such limit and runs every step owed. For example, with timeScale 2 and a 0.02
            // s fixed step, each 1/30 s frame adds about 0.067 s, which gives 3 steps with the
            // remainder carried over, so every third frame or so runs 4 steps.
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                ForEachBehaviour(mb => CallIfPresent(mb, "FixedUpdate"));
                MoveBodies();
                Time.inFixedStep = false;
                StepCoroutines(c => c.waitingFor is WaitForFixedUpdate);
            }
            CallStarts();
            ForEachBehaviour(mb => CallIfPresent(mb, "Update"));
            StepCoroutines(IsReadyInUpdate);
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Animator animator in go.activeInHierarchy ? go.GetComponents<Animator>() : new Animator[0])
                {
                    if (animator.enabled)
                    {
                        animator.Step(Time.deltaTime);
                    }
                }
            }
            SceneManager.ProcessPending();
            ForEachBehaviour(mb => CallIfPresent(mb, "LateUpdate"));
            StepCoroutines(c => c.waitingFor is WaitForEndOfFrame);
            foreach (KeyValuePair<float, Object> pair in timedDestroys.ToArray())
            {
                if (Time.time >= pair.Key)
                {
                    timedDestroys.Remove(pair);
                    destroyQueue.Add(pair.Value);
                }
            }
            Object[] toDestroy = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in toDestroy)
            {
                DestroyNow(o);
            }
        }

        /// <summary>The physics step: each non-kinematic body moves by its velocity (there is no world to collide with).</summary>
        private static void MoveBodies()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if ((object)body != null && !body.isKinematic)
                {
                    // Unlike a Unity Rigidbody, no gravity and no drag are applied here, so
                    // velocity alone moves the body. For example, a velocity of (0, 0, 3) with a
                    // 0.02 s fixed step moves it 0.06 along z on each step.
                    body.position += body.velocity * Time.fixedDeltaTime;
                }
            }
        }

        /// <summary>Ends the loop: Run stops before its next frame; OnApplicationQuit is sent.</summary>
        internal static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            ForEachBehaviour(mb => CallIfPresent(mb, "OnApplicationQuit"), true);
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return objects.Where(g => !g.destroyed).ToArray();
        }

        internal static IEnumerable<ScriptableObject> ScriptableObjects()
        {
            return scriptables.Where(s => !s.destroyed).ToArray();
        }

        internal static Scene ActiveSceneForNew()
        {
            return SceneManager.SceneForNewObjects;
        }

        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static bool makingAsset;

        /// <summary>A prefab asset: a GameObject outside every scene whose scripts do not run.</summary>
        internal static GameObject LoadPrefab(string file, string name, Action<GameObject> fill = null)
        {
            if (prefabs.TryGetValue(file, out GameObject cached) && !cached.destroyed)
            {
                return cached;
            }
            makingAsset = true;
            try
            {
                GameObject go = new GameObject(name);
                go.isAsset = true;
                prefabs[file] = go;
                fill?.Invoke(go);
                return go;
            }
            finally
            {
                makingAsset = false;
            }
        }

        internal static IEnumerable<Object> Prefabs()
        {
            List<Object> list = new List<Object>();
            foreach (GameObject go in prefabs.Values)
            {
                list.Add(go);
                list.AddRange(go.GetComponentsInChildren(typeof(Component), true));
            }
            return list;
        }

        internal static void Register(GameObject go)
        {
            if (makingAsset || go.isAsset)
            {
                return;
            }
            if (objectSet.Add(go))
            {
                objects.Add(go);
            }
        }

        internal static void RegisterScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
            CallIfPresent(so, "Awake");
            CallIfPresent(so, "OnEnable");
        }

        /// <summary>After Instantiate: Awake and OnEnable for the new active components.</summary>
        internal static void Activate(GameObject go)
        {
            go.awakened = true;
            WakeTree(go);
        }

        private static void WakeTree(GameObject go)
        {
            if (go.transform.root.gameObject.isAsset)
            {
                return;
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                t.gameObject.awakened = true;
            }
            if (!go.activeInHierarchy)
            {
                return;
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.awakeCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.awakeCalled = true;
                    CallIfPresent(mb, "Awake");
                    if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.enableCalled = true;
                        CallIfPresent(mb, "OnEnable");
                    }
                }
            }
        }

        private static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                CollectBehaviours(t.gameObject, list);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy && !c.transform.root.gameObject.isAsset)
            {
                mb.awakeCalled = true;
                CallIfPresent(mb, "Awake");
                if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy && !mb.enableCalled)
                {
                    mb.enableCalled = true;
                    CallIfPresent(mb, "OnEnable");
                }
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.transform.root.gameObject.isAsset)
            {
                return;
            }
            if (active)
            {
                WakeTree(go);
                List<MonoBehaviour> list = new List<MonoBehaviour>();
                CollectBehaviours(go, list);
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.awakeCalled && mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.enableCalled = true;
                        CallIfPresent(mb, "OnEnable");
                    }
                }
            }
            else
            {
                List<MonoBehaviour> list = new List<MonoBehaviour>();
                CollectAll(go, list);
                foreach (MonoBehaviour mb in list)
                {
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        CallIfPresent(mb, "OnDisable");
                    }
                    StopCoroutine(mb, c => true);
                }
            }
        }

        private static void CollectAll(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    list.Add(mb);
                }
            }
            foreach (Transform t in go.transform.children.ToArray())
            {
                CollectAll(t.gameObject, list);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb))
            {
                return;
            }
            if (enabled)
            {
                // Unity sends Awake and OnEnable to an enabled script only while its GameObject is
                // active in the hierarchy. This stub does not check that, so enabling a script
                // under an inactive parent still sends both messages.
                if (!mb.awakeCalled)
                {
                    mb.awakeCalled = true;
                    CallIfPresent(mb, "Awake");
                }
                if (!mb.enableCalled && mb.enabled)
                {
                    mb.enableCalled = true;
                    CallIfPresent(mb, "OnEnable");
                }
            }
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                CallIfPresent(mb, "OnDisable");
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
            }
            else if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        /// <summary>Destroys at once: OnDisable and OnDestroy, then the object equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                Transform p = go.transform.parentValue;
                if ((object)p != null)
                {
                    p.children.Remove(go.transform);
                }
                go.OnDestroyInternal();
                objects.Remove(go);
                objectSet.Remove(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else if (obj is ScriptableObject so)
            {
                CallIfPresent(so, "OnDisable");
                CallIfPresent(so, "OnDestroy");
                so.OnDestroyInternal();
                scriptables.Remove(so);
            }
            else
            {
                obj.OnDestroyInternal();
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.enableCalled)
                {
                    mb.enableCalled = false;
                    CallIfPresent(mb, "OnDisable");
                }
                if (mb.awakeCalled)
                {
                    CallIfPresent(mb, "OnDestroy");
                }
                StopCoroutine(mb, x => true);
            }
            c.OnDestroyInternal();
        }

        private static void CallStarts()
        {
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (!mb.startCalled && mb.awakeCalled && mb.isActiveAndEnabled)
                {
                    mb.startCalled = true;
                    object result = CallIfPresent(mb, "Start");
                    if (result is IEnumerator routine && mb.isActiveAndEnabled)
                    {
                        StartCoroutine(mb, routine, "Start");
                    }
                }
            }
        }

        private static List<MonoBehaviour> Behaviours(bool includeDisabled)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && (includeDisabled || mb.enabled))
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        private static void ForEachBehaviour(Action<MonoBehaviour> action, bool includeUnstarted = false)
        {
            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (mb.isActiveAndEnabled && (includeUnstarted || mb.startCalled))
                {
                    action(mb);
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (ReferenceEquals(c.owner, owner) && match(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        private static bool IsReadyInUpdate(Coroutine c)
        {
            object w = c.waitingFor;
            if (c.yieldFrame >= FrameCount)
            {
                // What was yielded in this frame's Update phase waits for the next frame.
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.resumeTime;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            if (w is CustomYieldInstruction custom)
            {
                // As the engine does: keepWaiting is asked from the frame after the yield on.
                return !custom.keepWaiting;
            }
            return !(w is WaitForEndOfFrame) && !(w is WaitForFixedUpdate);
        }

        private static void StepCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                if (ready(c))
                {
                    Step(c);
                }
            }
        }

        /// <summary>Moves the coroutine on until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine c)
        {
            c.waitingFor = null;
            while (!c.done && c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    c.stack.Clear();
                    break;
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is Coroutine other && other.done)
                {
                    continue;
                }
                if (y is AsyncOperation op && op.isDone)
                {
                    continue;
                }
                if (y is WaitForSeconds wfs)
                {
                    c.resumeTime = Time.time + wfs.seconds;
                }
                c.waitingFor = y;
                c.yieldFrame = FrameCount;
                return;
            }
            if (c.stack.Count == 0)
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        // ---- reflection ----

        private static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message if the object has it; returns what it returned.</summary>
        internal static object CallIfPresent(Object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>SendMessage: calls the method with or without the value; true if one was found.</summary>
        internal static bool CallMessage(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 1);
            if (m == null || (value == null && m.GetParameters()[0].ParameterType.IsValueType))
            {
                m = FindMethod(target.GetType(), name, 0);
            }
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static void RaiseSceneActivated(Scene scene, LoadSceneMode mode)
        {
            SceneActivated?.Invoke(scene, mode);
        }
    }
}
