/*
 * Categories of fog-of-war area: dynamic areas, level height, static blockers and bushes.
 */
namespace Core.Shared.FogOfWar
{
    public enum FogOfWarAreas
    {
        DynamicAreas, LevelHeight, StaticBlockers, Bushes
    }
}
