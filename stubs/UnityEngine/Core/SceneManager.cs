// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are names; their root objects are made by the start program.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>A loaded (or loading) scene.</summary>
    public struct Scene : IEquatable<Scene>
    {
        private readonly int handleValue;

        internal Scene(int handle)
        {
            handleValue = handle;
        }

        public int handle
        {
            get { return handleValue; }
        }

        public string name
        {
            get { return SceneManager.Info(handleValue)?.Name; }
        }

        public GameObject[] GetRootGameObjects()
        {
            int h = handleValue;
            return FrameLoop.AllGameObjects().Where(g => (object)g.transform.parent == null && g.scene.handleValue == h).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.handleValue == b.handleValue; }
        public static bool operator !=(Scene a, Scene b) { return a.handleValue != b.handleValue; }
        public bool Equals(Scene other) { return handleValue == other.handleValue; }
        public override bool Equals(object other) { return other is Scene s && Equals(s); }
        public override int GetHashCode() { return handleValue; }
    }

    /// <summary>Loads and unloads scenes.</summary>
    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string Name;
            public bool Loaded;
        }

        private sealed class PendingLoad
        {
            public Scene Scene;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
            public bool Unload;
        }

        private static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        private static readonly List<PendingLoad> pending = new List<PendingLoad>();
        private static int nextHandle = 1;
        private static Scene active;
        private static Scene? loadingScene;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static Scene DontDestroyScene { get; private set; }

        static SceneManager()
        {
            ResetInternal();
        }

        internal static void ResetInternal()
        {
            scenes.Clear();
            pending.Clear();
            DontDestroyScene = NewScene("DontDestroyOnLoad", true);
            active = NewScene(string.Empty, true);
            loadingScene = null;
        }

        internal static SceneInfo Info(int handle)
        {
            scenes.TryGetValue(handle, out SceneInfo info);
            return info;
        }

        /// <summary>New objects go to the scene being set up, else to the active scene.</summary>
        internal static Scene SceneForNewObjects
        {
            get { return loadingScene ?? active; }
        }

        private static Scene NewScene(string name, bool loaded)
        {
            int h = nextHandle++;
            scenes[h] = new SceneInfo { Name = name, Loaded = loaded };
            return new Scene(h);
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Loads the scene at the end of this frame's Update phase, as the engine does.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // Any name is accepted and gets a new scene, while Unity logs an error and loads
            // nothing for a scene that is not in the build settings.
            pending.Add(new PendingLoad { Scene = NewScene(sceneName, false), Mode = mode });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            // Any name gets a new scene and an operation here, whereas Unity logs an error and
            // returns null for a scene that is not in the build settings.
            pending.Add(new PendingLoad { Scene = NewScene(sceneName, false), Mode = mode, Operation = op });
            return op;
        }

        /// <summary>Called by the frame loop once a frame: carries out the loads asked for.</summary>
        internal static void ProcessPending()
        {
            foreach (PendingLoad load in pending.ToArray())
            {
                // A load that is allowed to activate finishes at this call in one step, while in
                // Unity loading can take several frames and progress rises gradually.
                if (load.Operation != null && !load.Operation.allowSceneActivation)
                {
                    load.Operation.progress = 0.9f;
                    continue;
                }
                pending.Remove(load);
                if (load.Unload)
                {
                    Unload(load.Scene);
                }
                else
                {
                    Activate(load.Scene, load.Mode);
                }
                load.Operation?.Complete();
            }
        }

        private static void Unload(Scene scene)
        {
            SceneInfo info = Info(scene.handle);
            if (info == null || !info.Loaded)
            {
                return;
            }
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                FrameLoop.DestroyNow(root);
            }
            info.Loaded = false;
            sceneUnloaded?.Invoke(scene);
            scenes.Remove(scene.handle);
        }

        private static void Activate(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (int h in scenes.Keys.ToArray())
                {
                    if (h != DontDestroyScene.handle && h != scene.handle && scenes[h].Loaded)
                    {
                        Unload(new Scene(h));
                    }
                }
            }
            Info(scene.handle).Loaded = true;
            Scene old = active;
            loadingScene = scene;
            try
            {
                if (mode == LoadSceneMode.Single)
                {
                    active = scene;
                    Time.LevelLoaded();
                }
                FrameLoop.RaiseSceneActivated(scene, mode);
            }
            finally
            {
                loadingScene = null;
            }
            if (mode == LoadSceneMode.Single && old != scene)
            {
                activeSceneChanged?.Invoke(old, scene);
            }
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
