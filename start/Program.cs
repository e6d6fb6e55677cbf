using System;
using System.Collections.Generic;
using System.Reflection;
using ScenesLoading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Does the engine's part when the game starts: creates the entry scene's object and runs the
    /// frame loop for a bounded number of frames, or until the game quits. When the code loads a
    /// scene, creates that scene's root objects (the classes that the code expects there), as the
    /// engine would from the scene file.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Frames run when no count is given on the command line.
        /// </summary>
        public const int DefaultFrames = 600;

        /// <summary>
        /// The root objects of each scene, by class name, in the order the scene holds them. A class
        /// that is not in the game's build is skipped with a note in the log.
        /// </summary>
        private static readonly Dictionary<string, string[]> SceneRoots = new Dictionary<string, string[]>
        {
            ["init"] = new[]
            {
                "Core.Matchmaking.PlayFabSessionController",
                "Core.CoroutinesController",
                "Core.Shared.GameLogic.Aspects.Configs.ConfigsContainer",
                "Core.CustomNetworkManager",
                "Core.UnityNetworkControllerClient",
                "PhotonNet",
                "Core.ScenesLoading.ScenesManagerClient",
            },
            ["frontend"] = new[]
            {
                "UI.UGUI.WindowManager",
                "SolleTia.BackEnd.PlayFabCtrl",
                "SolleTia.BackEnd.PlayFabBasicLoader",
                "PhotonChatCtrl",
                "UI.UGUI.UserPanel",
            },
        };

        private static readonly Assembly Game = typeof(FirstSceneLoader).Assembly;

        public static int Main(string[] args)
        {
            var frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrames;
            Run(frames);
            Console.WriteLine($"start: stopped after {FrameLoop.FrameCount} frame(s); active scene \"{SceneManager.GetActiveScene().name}\"");
            return 0;
        }

        /// <summary>
        /// Creates the entry scene's root object and runs the frame loop.
        /// </summary>
        public static void Run(int frames)
        {
            FrameLoop.SceneActivated -= CreateSceneRoots;
            FrameLoop.SceneActivated += CreateSceneRoots;
            new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();
            FrameLoop.Run(frames);
        }

        private static void CreateSceneRoots(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "frontend")
            {
                var camera = new GameObject("Main Camera");
                camera.tag = "MainCamera";
                camera.AddComponent<Camera>();
            }

            if (!SceneRoots.TryGetValue(scene.name, out var classNames))
            {
                return;
            }

            foreach (var className in classNames)
            {
                var type = Game.GetType(className);
                if (type == null)
                {
                    Console.WriteLine($"start: scene \"{scene.name}\": {className} is not in the build; not created");
                    continue;
                }

                var gameObject = new GameObject(type.Name);
                gameObject.SetActive(false);
                var component = gameObject.AddComponent(type);
                CreateSerializedObjects(component);
                SetSceneFields(component);
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// As the engine's serializer does for a scene object: a serialized string, array, list or
        /// field of a plain [Serializable] class is never null.
        /// </summary>
        private static void CreateSerializedObjects(Component component)
        {
            for (var type = component.GetType(); type != null && type.Assembly == Game; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                    {
                        continue;
                    }

                    var fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(component, string.Empty);
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                    else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType)
                             && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        field.SetValue(component, Activator.CreateInstance(fieldType));
                    }
                }
            }
        }

        /// <summary>
        /// Sets the serialized fields that the scene file would hold and that nothing else can set.
        /// </summary>
        private static void SetSceneFields(Component component)
        {
            switch (component.GetType().FullName)
            {
                case "Core.ScenesLoading.ScenesManagerClient":
                    SetField(component, "editorScenesManagers", SceneNameTable());
                    SetField(component, "fadeController", AddChild(component, "Assets.Scripts.RensaNor.Loading.FadeController"));
                    SetField(component, "matchingUiController", AddChild(component, "UI.UGUI.MatchingUIController"));
                    break;
                case "Core.Matchmaking.PlayFabSessionController":
                    var connectionData = component.GetType().GetProperty("PlayFabConnectionData").GetValue(component);
                    SetField(connectionData, "BuildVersion", Application.version);
                    break;
                case "Core.CustomNetworkManager":
                    SetField(component, "networkObjectPrefabsConfig",
                        ScriptableObject.CreateInstance(Game.GetType("Core.Shared.GameLogic.Configs.NetworkObjectPrefabsConfig")));
                    break;
            }
        }

        /// <summary>
        /// The scene-name table of ScenesManagerClient, from the code's own constants
        /// (GlobalConstants.LoadingController).
        /// </summary>
        private static Array SceneNameTable()
        {
            var entryType = Game.GetType("Core.ScenesLoading.EditorSceneManager");
            var sceneType = Game.GetType("Core.ScenesLoading.SceneType");
            var constants = Game.GetType("Core.GlobalConstants+LoadingController");
            var pairs = new[]
            {
                ("MainMenu", "MainMenuScene"),
                ("PreloadingScene", "PreloadingScene"),
                ("DeathMatchForestShared", "DeathMatchScene"),
                ("CapturePointsShared", "CapturePointsScene"),
                ("WaterDefenceShared", "WaterDefenceScene"),
                ("TutorialDeathmatch", "DeathMatchTutorialScene"),
                ("TutorialDeathMatchSchematic", "SchematicTutorialDeathMatchScene"),
                ("TutorialWaterDefence", "WaterDefenceTutorialScene"),
                ("TutorialWaterDefenceSchematic", "SchematicWaterDefenceTutorialScene"),
            };
            var table = Array.CreateInstance(entryType, pairs.Length);
            for (var i = 0; i < pairs.Length; i++)
            {
                var entry = Activator.CreateInstance(entryType);
                var sceneName = (string)constants.GetField(pairs[i].Item2).GetValue(null);
                entryType.GetField("Name").SetValue(entry, pairs[i].Item1);
                entryType.GetField("SceneType").SetValue(entry, Enum.Parse(sceneType, pairs[i].Item1));
                entryType.GetField("Scene").SetValue(entry, sceneName);
                table.SetValue(entry, i);
            }
            return table;
        }

        private static Component AddChild(Component parent, string className)
        {
            var type = Game.GetType(className);
            if (type == null)
            {
                Console.WriteLine($"start: {className} is not in the build; not created");
                return null;
            }

            var child = new GameObject(type.Name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent(type);
        }

        private static void SetField(object target, string name, object value)
        {
            var field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(target, value);
        }
    }
}
