/*
 * Config contract that exposes a single PlayFab identifier string.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    public interface IPlayfabIdConfig
    {
        string PlayFabId { get; }
    }
}
