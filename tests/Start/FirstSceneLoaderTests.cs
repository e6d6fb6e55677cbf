/*
 * Checks that a FirstSceneLoader component added to an empty world makes "init" the active scene
 * within five frames.
 */
using ScenesLoading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    public class FirstSceneLoaderTests
    {
        [Fact]
        public void WithTheBundledResourceLoadsSceneInit()
        {
            TestWorld.Reset();
            new GameObject("FirstSceneLoader").AddComponent<FirstSceneLoader>();

            FrameLoop.Run(5);

            Assert.Equal("init", SceneManager.GetActiveScene().name);
        }
    }
}
