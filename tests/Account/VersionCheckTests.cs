/*
 * Checks the build's version against the title data value minimalBuildVersionReliase and what the
 * player sees when the build is too old. A build older than the minimum still signs in, but stays
 * on the login panel behind a notification whose OK should open the store page. The theory
 * compares version strings part by part. A missing minimum is expected as a back-end fault, not as
 * an outdated build.
 */
using System.Collections.Generic;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Account
{
    public class VersionCheckTests
    {
        [Fact]
        public void TooOldABuildStopsAtThePromptWhoseOkOpensTheStore()
        {
            TestWorld.Reset();
            // The minimum is raised to 2.0 before start-up, so the check run while starting is
            // expected to fail.
            PlayFabStandIn.TitleData["minimalBuildVersionReliase"] = "2.0";
            var log = new List<string>();
            // Opening the store is only visible as a log message, so every log text is collected;
            // the finally block detaches the handler from the static event so it cannot collect
            // into later tests.
            Application.LogCallback onLog = (text, stack, type) => log.Add(text);
            Application.logMessageReceived += onLog;
            try
            {
                global::Start.Program.Run(60);

                // Signed in, but not on into the game: the guest gets no name and the login panel stays.
                Assert.True(PlayFabCtrl.IsLogged);
                Assert.False(PlayFabCtrl.UserName.StartsWith("Guest"));
                Assert.True(WindowManager.GetWindow<UserPanel>().gameObject.activeInHierarchy);
                var prompt = TestWorld.Shown<NotificationViewHandler>();
                Assert.Contains(prompt.GetComponentsInChildren<Text>(), label => label.text == "backend_outdated_version_error_msg");

                prompt.OnButtonOkPressed();
                FrameLoop.Run(2);
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
            // The store link is built from the app's identifier, and the prompt is expected to be
            // destroyed, not just hidden.
            Assert.Contains("Application.OpenURL: market://details?id=" + Application.identifier, log);
            Assert.Empty(Object.FindObjectsOfType<NotificationViewHandler>());
        }

        /// <summary>
        /// Parts are compared as numbers: "1.10" against "1.9" passes because 10 &gt; 9, though a
        /// plain string compare would order them the other way; "1.0" against "1.0.1" fails because
        /// the minimum has an extra, higher part.
        /// </summary>
        [Theory]
        [InlineData("1.10", "1.9", true)]
        [InlineData("1.9", "1.10", false)]
        [InlineData("2.0.1", "2.0.1", true)]
        [InlineData("1.1", "1.0.9", true)]
        [InlineData("1.0", "1.0.1", false)]
        [InlineData("1.0.0", "1.1", false)]
        public void BuildIsComparedWithTheMinimalVersionPartByPart(string build, string minimalVersion, bool valid)
        {
            TestWorld.Reset();
            // The build's version, which the start hands to the session as the scene does.
            Application.version = build;
            try
            {
                global::Start.Program.Run(60);
            }
            finally
            {
                // The version is restored to 1.0 even if start-up throws, so later tests start
                // from the same build.
                Application.version = "1.0";
            }
            // The case's minimum is set only after start-up, so only the explicit ValidateVersion
            // call below reads it.
            PlayFabStandIn.TitleData["minimalBuildVersionReliase"] = minimalVersion;

            bool? result = null;
            // result starts null and error starts non-null, so the asserts prove the callback ran
            // and passed a null error.
            string error = "none";
            PlayFabCtrl.ValidateVersion((ok, text) =>
            {
                result = ok;
                error = text;
            });
            FrameLoop.Run(3);

            Assert.Equal(valid, result);
            Assert.Null(error);
        }

        [Fact]
        public void MissingMinimalVersionIsReportedAsABackEndFault()
        {
            TestWorld.Menu();
            // Dropping the key leaves nothing to compare, which must surface as the
            // internal-issues message.
            PlayFabStandIn.TitleData.Remove("minimalBuildVersionReliase");

            bool? result = null;
            string error = null;
            PlayFabCtrl.ValidateVersion((ok, text) =>
            {
                result = ok;
                error = text;
            });
            FrameLoop.Run(3);

            Assert.False(result);
            Assert.Equal("backend_internal_issues_error_msg", error);
        }
    }
}
