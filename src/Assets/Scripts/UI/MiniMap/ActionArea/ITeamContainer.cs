/*
 * Interface exposing an integer team id for whatever holds team membership.
 */
namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public interface ITeamContainer
    {
        int TeamId { get; }
    }
}
