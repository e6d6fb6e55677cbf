using System;
using System.IO;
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
    }
}
