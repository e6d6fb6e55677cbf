/*
 * Scene identifiers numbered 0 to 13: tutorial scenes, the main menu, shared and additive scenes
 * for each map, preloading, undefined, and None for the entry point.
 */
namespace Core.ScenesLoading
{ 
    public enum SceneType
    {
        TutorialDeathmatch = 0,
        TutorialDeathMatchSchematic = 1,
        TutorialWaterDefence = 2,
        TutorialWaterDefenceSchematic = 3,
        MainMenu = 4,
        
        /// <summary>
        /// Each map has both a Shared entry and an Additive entry, grouped in matching order.
        /// </summary>
        DeathMatchForestShared = 5,
        CapturePointsShared = 6,
        WaterDefenceShared = 7,

        DeathMatchForestAdditive = 8,
        CapturePointsAdditive = 9,
        WaterDefenceAdditive = 10,

        PreloadingScene = 11,

        UndefinedScene = 12,

        /// <summary>
        /// None значит мы на точке входа
        /// </summary>
        None = 13,
    }
}
