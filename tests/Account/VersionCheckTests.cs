using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Account
{
    public class VersionCheckTests
    {
        [Theory]
        [InlineData("1.0", true)]
        [InlineData("2.0", false)]
        public void SignInGoesOnOnlyWhenTheBuildIsNotTooOld(string minimalVersion, bool goesOn)
        {
            TestWorld.Reset();
            PlayFabStandIn.TitleData["minimalBuildVersionReliase"] = minimalVersion;

            global::Start.Program.Run(60);

            Assert.True(PlayFabCtrl.IsLogged);
            Assert.Equal(goesOn, PlayFabCtrl.UserName.StartsWith("Guest"));
        }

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
                Application.version = "1.0";
            }
            PlayFabStandIn.TitleData["minimalBuildVersionReliase"] = minimalVersion;

            bool? result = null;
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
