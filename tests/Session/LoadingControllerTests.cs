using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.RensaNor.Loading;
using Core;
using Core.ScenesLoading;
using Core.Shared.Factories;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Session
{
    public class LoadingControllerTests
    {
        /// <summary>
        /// Starts the program up to the main menu and adds the scene parts that the start does not
        /// make yet: the object caches' settings and the fade's canvas and images.
        /// </summary>
        private static FadeController StartInMainMenu()
        {
            TestWorld.Reset();
            global::Start.Program.Run(30);
            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
            var cache = new GameObject("GameObjectsCacheSettings");
            cache.SetActive(false);
            var settings = cache.AddComponent<GameObjectsCacheSettings>();
            TestWorld.Set(settings, "GameObjectsClientCacheConfig", ScriptableObject.CreateInstance<GameObjectsCacheConfig>());
            TestWorld.Set(settings, "ParticlesCacheConfig", ScriptableObject.CreateInstance<GameObjectsCacheConfig>());
            TestWorld.Set(settings, "SkinnedMeshUnitCacheConfig", ScriptableObject.CreateInstance<GameObjectsCacheConfig>());
            TestWorld.Set(settings, "SoundEffectsConfig", ScriptableObject.CreateInstance<Core.Sounds.SoundEffectsFactoryConfig>());
            cache.SetActive(true);
            Object.DontDestroyOnLoad(cache);
            var fade = Object.FindObjectOfType<FadeController>();
            var go = fade.gameObject;
            TestWorld.Set(fade, "canvas", go.AddComponent<Canvas>());
            TestWorld.Set(fade, "canvasGroup", go.AddComponent<CanvasGroup>());
            TestWorld.Set(fade, "fadeImage", Child<RawImage>(go, "FadeImage"));
            TestWorld.Set(fade, "backgroundImage", Child<Image>(go, "Background"));
            return fade;
        }

        /// <summary>
        /// Runs frames until the load reports.
        /// </summary>
        private static void RunUntil(System.Func<bool> done, int frames = 300)
        {
            for (var i = 0; i < frames && !done(); i++)
            {
                FrameLoop.RunFrame();
            }
        }

        [Fact]
        public void LoadSceneFadesThroughThePreloadingSceneIntoTheTarget()
        {
            StartInMainMenu();
            var scenes = new List<string>();
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) => scenes.Add(scene.name);
            SceneManager.sceneLoaded += onLoaded;
            string loaded = null;
            try
            {
                Client.ScenesManager.LoadScene(SceneType.TutorialDeathmatch, SceneType.None, false, name => loaded = name);
                RunUntil(() => loaded != null);
            }
            finally
            {
                SceneManager.sceneLoaded -= onLoaded;
            }

            Assert.Equal("Tutorial_DeathMatch", loaded);
            Assert.Equal(new[] { "Preloading_scene", "Tutorial_DeathMatch" }, scenes);
            Assert.Equal("Tutorial_DeathMatch", SceneManager.GetActiveScene().name);
            Assert.Equal(1f, Client.ScenesManager.GetLoadingProgress());
            Assert.Equal(SceneType.TutorialDeathmatch, Client.ScenesManager.GetLastSceneType());
        }

        [Fact]
        public void SecondLoadDuringALoadIsSkippedUnlessForced()
        {
            StartInMainMenu();
            var loaded = new List<string>();
            Client.ScenesManager.LoadScene(SceneType.TutorialDeathmatch, SceneType.None, false, name => loaded.Add(name));
            Client.ScenesManager.LoadScene(SceneType.TutorialWaterDefence, SceneType.None, false, name => loaded.Add(name));
            RunUntil(() => loaded.Count > 0);
            RunUntil(() => false, 30);
            Assert.Equal(new[] { "Tutorial_DeathMatch" }, loaded);

            loaded.Clear();
            Client.ScenesManager.LoadScene(SceneType.TutorialWaterDefence, SceneType.None, false, name => loaded.Add(name));
            FrameLoop.RunFrame();
            Assert.Equal(SceneType.TutorialWaterDefence, Client.ScenesManager.GetLastSceneType());
            Client.ScenesManager.LoadScene(SceneType.TutorialDeathMatchSchematic, SceneType.None, true, name => loaded.Add(name));
            RunUntil(() => loaded.Count > 0);
            RunUntil(() => false, 30);
            Assert.Equal(new[] { "tutor_schematic_CP" }, loaded);
            Assert.Equal("tutor_schematic_CP", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SceneWithoutANameIsNotLoaded()
        {
            StartInMainMenu();
            var called = false;

            Client.ScenesManager.LoadScene(SceneType.UndefinedScene, SceneType.None, false, name => called = true);
            RunUntil(() => called, 60);

            Assert.False(called);
            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
            Assert.Equal(SceneType.UndefinedScene, Client.ScenesManager.GetSceneTypeFromName("no-such-scene"));
            Assert.Equal(SceneType.MainMenu, Client.ScenesManager.GetSceneTypeFromName("frontend"));
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }
    }
}
