/*
 * Maps each of the three supported match types to the two scenes it uses: a shared scene and an
 * additive scene. Both mappings cover the same three cases and throw for any other value.
 */
using Core.Matchmaking;
using System;
using Core.ScenesLoading;
using PlayFab.ClientModels;
using PlayFab;

namespace Core.Shared.ScenesManagment
{
    public static class ScenesManagerExtensions
    {
        public static SceneType ToSharedSceneType(this MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.Captured:
                    return SceneType.CapturePointsShared;
                case MatchType.DeathMatch:
                    return SceneType.DeathMatchForestShared;
                case MatchType.WaterDefence:
                    return SceneType.WaterDefenceShared;
                default:
                    // Any other MatchType value ends here, including one added to the enum later,
                    // so both switches must be extended together.
                    throw new Exception("Can't find such match type!!!");
            }
        }

        public static SceneType ToAdditiveSceneType(this MatchType matchType)
        {
            switch (matchType)
            {
                case MatchType.Captured:
                    return SceneType.CapturePointsAdditive;
                case MatchType.DeathMatch:
                    return SceneType.DeathMatchForestAdditive;
                case MatchType.WaterDefence:
                    return SceneType.WaterDefenceAdditive;
                default:
                    throw new Exception("Can't find such match type!!!");
            }
        }
    }
}
