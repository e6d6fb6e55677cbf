/*
 * A dynamic fog area: its type, the teams it returns, and its integer coordinates.
 */
namespace Core.Shared.FogOfWar
{
    public interface IFogOfWarDynamicArea
    {
        FogOfWarDynamicAreaType Type { get; }

        Team[] GetTeams();

        int[] GetCoordinates();
    }
}
