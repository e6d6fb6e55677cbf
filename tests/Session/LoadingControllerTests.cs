/*
 * Drives the client's scene manager through whole program runs. It checks which scenes a load
 * passes through, how a second request made during a load is treated, and what a scene type
 * without a name does. Each test starts the program at the main menu, calls LoadScene with a
 * callback that records the loaded scene's name, then steps frames until that callback fires or a
 * frame limit runs out.
 */
using System.Collections.Generic;
using Core;
using Core.ScenesLoading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Session
{
    public class LoadingControllerTests
    {
        /// <summary>
        /// Starts the program up to the main menu.
        /// </summary>
        private static void StartInMainMenu()
        {
            // Reset comes before Run so prefs and back-end state from an earlier test cannot
            // change where startup ends; thirty frames are enough here for "frontend" to be the
            // active scene.
            TestWorld.Reset();
            global::Start.Program.Run(30);
            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Runs frames until the load reports.
        /// </summary>
        private static void RunUntil(System.Func<bool> done, int frames = 300)
        {
            // The loop stops at the condition or the frame cap, whichever comes first, and returns
            // silently at the cap, so a load that never reports shows up as a failed assertion
            // afterwards; if done is already true, no frame runs.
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
            // Records every scene the engine reports as loaded, in order, so the preloading scene
            // is seen as well as the target.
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
                // Detached in finally so that a failing load does not leave the handler collecting
                // scenes in later tests.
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
            // This call comes while the first load is still running and is not forced, so only the
            // first callback fires; the thirty extra frames give a skipped load time to report if
            // it had been queued.
            Client.ScenesManager.LoadScene(SceneType.TutorialWaterDefence, SceneType.None, false, name => loaded.Add(name));
            RunUntil(() => loaded.Count > 0);
            RunUntil(() => false, 30);
            Assert.Equal(new[] { "Tutorial_DeathMatch" }, loaded);

            loaded.Clear();
            Client.ScenesManager.LoadScene(SceneType.TutorialWaterDefence, SceneType.None, false, name => loaded.Add(name));
            // One frame is enough for the new load to record its type as the last scene type, so
            // the forced call below lands while that load is still in progress.
            FrameLoop.RunFrame();
            Assert.Equal(SceneType.TutorialWaterDefence, Client.ScenesManager.GetLastSceneType());
            // With the third argument true, this load takes over from the running one: only its
            // callback reports, and its scene ends up active.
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

            // UndefinedScene has no scene name, so no load starts and the callback never runs;
            // sixty frames bound the wait.
            Client.ScenesManager.LoadScene(SceneType.UndefinedScene, SceneType.None, false, name => called = true);
            RunUntil(() => called, 60);

            Assert.False(called);
            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
            Assert.Equal(SceneType.UndefinedScene, Client.ScenesManager.GetSceneTypeFromName("no-such-scene"));
            Assert.Equal(SceneType.MainMenu, Client.ScenesManager.GetSceneTypeFromName("frontend"));
        }
    }
}
