using System.Reflection;
using Core.Matchmaking;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    /// <summary>
    /// The init scene's session controller (with the build version its scene file holds) and a
    /// guest sign-in with the profile load of the frontend scene (PlayFabCtrl, PlayFabBasicLoader),
    /// as the menus find them.
    /// </summary>
    internal static class SignedIn
    {
        public static string Player(string deviceId)
        {
            var session = new GameObject("PlayFabSessionController").AddComponent<PlayFabSessionController>();
            typeof(PlayFabSessionController).GetField("playFabConnectionData", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(session, new PlayFabConnectionData { BuildVersion = Application.version });
            new GameObject("PlayFabCtrl").AddComponent<PlayFabCtrl>();
            new GameObject("PlayFabBasicLoader").AddComponent<PlayFabBasicLoader>();
            var signedIn = false;
            PlayFabLoginCtrl.LoginWithDeviceId(deviceId, (ok, error, ignore) => signedIn = ok);
            TestWorld.RunUntil(() => signedIn);
            Assert.True(signedIn);
            // The profile load; not awaited.
            PlayFabCtrl.LoadBasic(ok => { });
            FrameLoop.Run(30);
            return PlayFabCtrl.PlayFabId;
        }
    }
}
